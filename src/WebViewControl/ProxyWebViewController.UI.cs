using System;
using Foundation;
using UIKit;
using WebKit;

namespace Proxy.Mono.IOS.WebViewControl
{
	public partial class ProxyWebViewController
	{
		// The page has loaded (each handler is told once).
		public event EventHandler OnLoaded;

		public void NotifyLoaded()
		{
			// The handlers are taken and cleared before they run, so each runs once. A handler
			// that subscribes again runs on the next notification, not this one.
			var handlers = OnLoaded;
			OnLoaded = null;
			handlers?.Invoke(this, EventArgs.Empty);
		}

		// Loads a page in the web view.
		public void Load(NSUrl Url)
		{
			LoadViewIfNeeded();
			WebView.LoadRequest(new NSUrlRequest(Url));
		}

		const string BTN_Close = "Close";
		const string BTN_Refresh = "Refresh";
		const string BTN_Stop = "Stop";

		/// <summary>
		/// Working enables Stop and shows the activity indicators; Ready turns them off.
		/// </summary>
		enum UIState
		{
			Ready,
			Working
		}

		// A swipe in from the screen's left edge.
		class EdgeGestureRecognizer : UIScreenEdgePanGestureRecognizer
		{
			public EdgeGestureRecognizer(Action Action) : base(Action)
			{
			}
		}

		// A single tap.
		class ProxyGestureRecognizer : UITapGestureRecognizer
		{
			public ProxyGestureRecognizer(Action Action) : base(Action)
			{
			}
		}

		// Hands the web view's cookies to the controller whenever they change.
		class ProxyCookieObserver : NSObject, IWKHttpCookieStoreObserver
		{
			readonly ProxyWebViewController controller;

			public ProxyCookieObserver(ProxyWebViewController Controller)
			{
				controller = Controller;
			}

			public void CookiesDidChangeInCookieStore(WKHttpCookieStore CookieStore)
			{
				// All cookies are fetched, not only the ones that changed.
				CookieStore.GetAllCookies(controller.OnCookiesReceived);
			}
		}

		// Hands the web view's requests for a custom URL scheme to the handler registered for it.
		class UrlSchemeHandler : NSObject, IWKUrlSchemeHandler
		{
			readonly IWebViewControllerUrlSchemeHandler handler;

			public UrlSchemeHandler(IWebViewControllerUrlSchemeHandler Handler)
			{
				handler = Handler;
			}

			public void StartUrlSchemeTask(WKWebView WebView, IWKUrlSchemeTask UrlSchemeTask)
			{
				handler.HandleUrl(UrlSchemeTask.Request.Url);
			}

			public void StopUrlSchemeTask(WKWebView WebView, IWKUrlSchemeTask UrlSchemeTask)
			{
			}
		}
	}
}
