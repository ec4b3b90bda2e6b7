using System.Runtime.CompilerServices;
namespace Proxy.Mono.Utility.Web;

/// <summary>
/// Enumeration of WebKit console versions.
/// </summary>
public class WebConsoleVersion
{
	/// <summary>
	/// Constant indicating an unknown WebKit version.
	/// </summary>
	public const int UnknownVersion = 0;

	/// <summary>
	/// String constant indicating unknown WebKit version.
	/// </summary>
	public const string UnknownVersionStr = "0";

	/// <summary>
	/// WebKit version 10.0 constant.
	/// </summary>
	public const int V10 = 10;

	/// <summary>
	/// String constant for WebKit version 10.0.
	/// </summary>
	public const string V10Str = "10";

	/// <summary>
	/// WebKit versions before 10.0 constant.
	/// </summary>
	public const int BeforeV10 = 9;

	/// <summary>
	/// String constant for WebKit versions before 10.0.
	/// </summary>
	public const string BeforeV10Str = "9";

	/// <summary>
	/// Initializes a new instance of the WebConsoleVersion class.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public WebConsoleVersion() { }
}
