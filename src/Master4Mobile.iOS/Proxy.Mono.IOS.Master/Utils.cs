/*
 * Gets the browser user-agent string: creates a temporary web view, evaluates navigator.userAgent,
 * and runs the current thread's run loop in 0.1-second steps until the callback sets done. The web
 * view is disposed on return.
 */
using WebKit;

namespace Proxy.Mono.IOS.Master
{
	public class Utils
	{
		public static string UserAgent
		{
			get
			{
				using var webView = new WKWebView(UIKit.UIScreen.MainScreen.Bounds, new WKWebViewConfiguration());
				string userAgent = null;
				bool done = false;
				webView.EvaluateJavaScript(
					(Foundation.NSString)"navigator.userAgent",
					(Foundation.NSObject result, Foundation.NSError err) =>
					{
						userAgent = (Foundation.NSString)result;
						done = true;
					}
				);
				// The callback only fires while the run loop runs, so blocking here without
				// running it would never finish.
				while (!done)
					Foundation.NSRunLoop.Current.RunUntil(Foundation.NSDate.FromTimeIntervalSinceNow(0.1));
				return userAgent;
			}
		}
	}
}
