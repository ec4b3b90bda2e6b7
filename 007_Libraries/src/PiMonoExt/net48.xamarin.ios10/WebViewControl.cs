using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using WebKit;
using Proxy.Mono.IOS.CommonControls;

namespace Proxy.Mono.IOS.WebViewControl
{
    [Register("ProxyWebViewController")]
    public partial class ProxyWebViewController : UIViewController
    {
        public event EventHandler DidDisappear;
        public override void DidReceiveMemoryWarning()
        {
        }
        public override void ViewDidDisappear(bool animated)
        {
            if (this.DidDisappear != null)
                this.DidDisappear(this, EventArgs.Empty);
        }
        public bool RefreshOnNextAppearance
        {
            set
            {
                if (!this.IsViewLoaded)
                    return;

                this.Refresh();
            }
        }
        public bool ActAsAuthDialog { get; private set; }
        public ProxyWebViewController.AuthDialogProperties ADProperties { get; private set; }
        public ProxyWebViewController.AuthDialogResult ADResult { get; private set; }
        public void SetActAsAuthDialog(
          ProxyWebViewController.AuthDialogProperties adProperties)
        {
            this.ActAsAuthDialog = true;
            this.ADProperties = adProperties;
            this.ADResult = new ProxyWebViewController.AuthDialogResult();
        }

        // Helper class for WKWebView navigation delegate
        internal class WkNavigationFlunky : WKNavigationDelegate
        {
            public WkNavigationFlunky(ProxyWebViewController controller)
            {
            }

            [Export("webView:decidePolicyForNavigationAction:")]
            public override void DecidePolicy(WKWebView webView, WKNavigationAction navigation, Action<WKNavigationActionPolicy> action)
            {
            }

            [Export("webView:didStartProvisionalNavigation:")]
            public override void DidStartProvisionalNavigation(WKWebView webView, WKNavigation navigation)
            {
            }

            [Export("webView:didReceiveServerRedirectForProvisionalNavigation:")]
            public override void DidReceiveServerRedirectForProvisionalNavigation(WKWebView webView, WKNavigation navigation)
            {
            }

            [Export("webView:didFinishNavigation:")]
            public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
            {
            }

            [Export("webView:didCommitNavigation:")]
            public override void DidCommitNavigation(WKWebView webView, WKNavigation navigation)
            {
            }

            [Export("webView:didReceiveAuthenticationChallenge:completionHandler:")]
            public override void DidReceiveAuthenticationChallenge(WKWebView webView, NSUrlAuthenticationChallenge challenge, Action<NSUrlSessionAuthChallengeDisposition, NSUrlCredential> completionHandler)
            {
            }

            [Export("webView:didFailNavigation:withError:")]
            public override void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
            {
            }

            [Export("webView:didFailProvisionalNavigation:withError:")]
            public override void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error)
            {
            }
        }
        
        public override void ViewDidLoad()
        {
        }

        public override void ViewDidLayoutSubviews()
        {
        }

        public override void ViewDidAppear(bool animated)
        {
        }
        
        public void RegisterUrlSchemeHandler(string Scheme, IWebViewControllerUrlSchemeHandler Handler)
        {
        }

        public struct AuthDialogProperties
        {
            public NSUrl PIMSignonCompleteURL { private get; set; }
            public string PIMSignonCookieName { private get; set; }
            public Dictionary<string, string> PIMSignonInfo { private get; set; }
        }

        public struct AuthDialogResult
        {
            public bool Success { get; set; }
            public string PIMSignonCookieValue { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
        }
        
        public string WCVersion { get; private set; }

        #region IOS Designer Outlets and Actions
        [Outlet]
        UIActivityIndicatorView ActivityDisplay { get; set; }

        [Outlet]
        UIBarButtonItem CloseButton { get; set; }

        [Outlet]
        UINavigationBar NavigationBar { get; set; }

        [Outlet]
        UINavigationItem NavigationBarTitle { get; set; }

        [Outlet]
        UIProgressView ProgressDisplay { get; set; }

        [Outlet]
        UIBarButtonItem RefreshButton { get; set; }

        [Outlet]
        UIBarButtonItem StopButton { get; set; }

        [Outlet]
        UILabel TitleLabel { get; set; }

        [Outlet]
        WebKit.WKWebView WebView { get; set; }

        [Action("CloseAction:")]
        partial void CloseAction(NSObject sender);

        [Action("RefreshAction:")]
        partial void RefreshAction(NSObject sender);

        [Action("StopAction:")]
        partial void StopAction(NSObject sender);
        
        void ReleaseDesignerOutlets()
        {
            if (this.ActivityDisplay != null)
            {
                this.ActivityDisplay.Dispose();
                this.ActivityDisplay = null;
            }

            if (this.CloseButton != null)
            {
                this.CloseButton.Dispose();
                this.CloseButton = null;
            }

            if (this.NavigationBar != null)
            {
                this.NavigationBar.Dispose();
                this.NavigationBar = null;
            }

            if (this.NavigationBarTitle != null)
            {
                this.NavigationBarTitle.Dispose();
                this.NavigationBarTitle = null;
            }

            if (this.ProgressDisplay != null)
            {
                this.ProgressDisplay.Dispose();
                this.ProgressDisplay = null;
            }

            if (this.RefreshButton != null)
            {
                this.RefreshButton.Dispose();
                this.RefreshButton = null;
            }

            if (this.StopButton != null)
            {
                this.StopButton.Dispose();
                this.StopButton = null;
            }

            if (this.TitleLabel != null)
            {
                this.TitleLabel.Dispose();
                this.TitleLabel = null;
            }

            if (this.WebView != null)
            {
                this.WebView.Dispose();
                this.WebView = null;
            }
        }

        void OnControlEvent(object sender, EventArgs e)
        {
        }
        
        #endregion

        public void Refresh()
        {
        }
        
        void OnWebViewLoadError(object sender, UIWebErrorArgs e)
        {
        }

        void OnWebViewLoadStarted()
        {
        }

        void OnWebViewLoadFinished()
        {
        }

        public void OnWebViewCommitNavigation(NSUrl url)
        {
        }

        public void OnWebViewReceivedRedirect(NSUrl url)
        {
        }
        
        
        void OnCookiesReceived(NSHttpCookie[] cookies)
        {
        }
        
        void UpdateUIState(ProxyWebViewController.UIState NewState)
        {
        }

        void BackWasClicked()
        {
        }
        
        void ShowError(string Message, bool CloseOnDismiss)
        {
        }
        
        void TitleLabelTapped()
        {
        }
    }
}
