using System;
using Foundation;
using Proxy.Mono.Common.Cache;
using Proxy.Mono.IOS.Master;
using Proxy.Mono.IOS.WebViewControl;
using UIKit;

namespace Proxy.Mono.Common.Web
{
	public static class WebViewControllerExtensions
	{
		// The scheme of the host links that the app opens from a web console page.
		public const string HostLinkScheme = "m4m";

		// The web view controller of the main storyboard showing the page: a kept one, or a new one that loads it
		// (host links go to the calling controller where it handles them). OnLoaded tells when the page is there.
		public static ProxyWebViewController CreateProxyWebViewController(this UIViewController Parent, Uri Url, bool forceNoCaching)
		{
			var cachedUrl = new LoadCachedUrl(Url.ToString(), Proxy.Mono.IOS.Master.Utils.UserAgent, forceNoCaching);
			var controller = LoadCachedUrlController.Instance.GetCachedUrl(cachedUrl);
			if (controller != null)
			{
				// A kept controller is not loaded again; only OnLoaded is raised, on the main
				// thread.
				Parent.BeginInvokeOnMainThread(controller.NotifyLoaded);
				return controller;
			}
			controller = (ProxyWebViewController)UIStoryboard.FromName("Main", null).InstantiateViewController("ProxyWebViewController");
			// The host link handler is set only on a new controller, and only when the parent
			// implements the interface. A kept controller keeps the handler of the parent that
			// created it.
			if (Parent is IWebViewControllerUrlSchemeHandler handler)
				controller.RegisterUrlSchemeHandler(HostLinkScheme, handler);
			// The controller is stored before loading starts, so a second call during the load
			// returns the same one.
			LoadCachedUrlController.Instance.SetCachedUrl(cachedUrl, controller);
			Parent.BeginInvokeOnMainThread(() => controller.Load(new NSUrl(Url.ToString())));
			return controller;
		}

		// The navigation bar gives way to the web view's own bar.
		public static void ClearCurrentNavBar(this UINavigationController NavigationController)
		{
			NavigationController.NavigationBarHidden = true;
		}
	}
}
