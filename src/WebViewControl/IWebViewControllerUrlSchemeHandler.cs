using System.Runtime.CompilerServices;
using Foundation;

namespace Proxy.Mono.IOS.WebViewControl;

/// <summary>
/// Defines an interface for handling URL scheme requests in a web view control.
/// </summary>
/// <remarks>Implementations of this interface are typically used to intercept navigation or resource requests
/// for custom URL schemes (such as 'app://') within a web view. Handling these requests allows the host application to
/// provide custom responses or prevent default loading behavior.</remarks>
public interface IWebViewControllerUrlSchemeHandler
{
	/// <summary>
	/// Determines whether the specified URL can be handled by this instance.
	/// </summary>
	/// <param name="Url">The URL to evaluate for handling.</param>
	/// <returns>true if the specified URL can be handled; otherwise, false.</returns>
	[MethodImpl(MethodImplOptions.NoInlining)]
	bool HandleUrl(NSUrl Url);
}
