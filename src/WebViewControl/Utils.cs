using System.Runtime.CompilerServices;

namespace Proxy.Mono.IOS.WebViewControl;

/// <summary>
/// Provides utility methods for web view operations on Apple platforms.
/// </summary>
public class Utils
{
	/// <summary>
	/// Initializes a new instance of the Utils class.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public Utils() { }

}
