using Foundation;
using System.CodeDom.Compiler;

namespace Proxy.Mono.IOS.WebViewControl
{
	partial class ProxyWebViewController
	{
		[Outlet]
		UIKit.UIActivityIndicatorView ActivityDisplay { get; set; }

		[Outlet]
		UIKit.UIBarButtonItem CloseButton { get; set; }

		[Outlet]
		UIKit.UINavigationBar NavigationBar { get; set; }

		[Outlet]
		UIKit.UINavigationItem NavigationBarTitle { get; set; }

		[Outlet]
		UIKit.UIProgressView ProgressDisplay { get; set; }

		[Outlet]
		UIKit.UIBarButtonItem RefreshButton { get; set; }

		[Outlet]
		UIKit.UIBarButtonItem StopButton { get; set; }

		[Outlet]
		UIKit.UILabel TitleLabel { get; set; }

		[Outlet]
		WebKit.WKWebView WebView { get; set; }

		[Action ("CloseAction:")]
		partial void CloseAction (Foundation.NSObject sender);

		[Action ("RefreshAction:")]
		partial void RefreshAction (Foundation.NSObject sender);

		[Action ("StopAction:")]
		partial void StopAction (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (ActivityDisplay != null) {
				ActivityDisplay.Dispose ();
				ActivityDisplay = null;
			}

			if (CloseButton != null) {
				CloseButton.Dispose ();
				CloseButton = null;
			}

			if (NavigationBar != null) {
				NavigationBar.Dispose ();
				NavigationBar = null;
			}

			if (NavigationBarTitle != null) {
				NavigationBarTitle.Dispose ();
				NavigationBarTitle = null;
			}

			if (ProgressDisplay != null) {
				ProgressDisplay.Dispose ();
				ProgressDisplay = null;
			}

			if (RefreshButton != null) {
				RefreshButton.Dispose ();
				RefreshButton = null;
			}

			if (StopButton != null) {
				StopButton.Dispose ();
				StopButton = null;
			}

			if (TitleLabel != null) {
				TitleLabel.Dispose ();
				TitleLabel = null;
			}

			if (WebView != null) {
				WebView.Dispose ();
				WebView = null;
			}
		}
	}
}
