using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using CoreGraphics;
using Foundation;
using UIKit;
using WebKit;

using Proxy.Mono.IOS.CommonControls;

namespace Proxy.Mono.IOS.WebViewControl
{
	/// <summary>
	/// A replacement for <see cref="UIWebView"/> that uses the new (as of iOS 8.0) <see cref="WKWebView"/> <see cref="P:ProxyWebViewController.WebView"/>.
	/// </summary>
	/// <remarks>
	/// <para>Beware of a number of awkward aspects of the <see cref="WKWebView"/> interface. Notably, 
	/// local file-resource-loading functions are problematical. The web-view object cannot locate 
	/// or load a local resource unless given permission to read its parent directory, which should 
	/// be the app's document-Bundle. If more than one local file must be presented by this control, 
	/// they should all be in the same directory.</para>
	/// <para>Although this <see cref="WKWebView"/> does have a property denying outside background
	/// to be seen, it is nevertheless black by default. For a cleaner look, set that property to
	/// any other desired background object.</para>
	/// <para>The <see cref="WKWebView"/> uses a "delegate" object which tends to cause problems with 
	/// garbage collection. These issues make such objects difficult to dispose of, at least from
	/// user-land. Note well that much of this class is devoted to dealing with this delegate, as 
	/// well as anticipating problems relating to the various web page redirections that can occur.</para>
	/// </remarks>
	// This class is public to be constructed in storyboard.
	[Foundation.RegisterAttribute("ProxyWebViewController")]
	[SuppressMessage("Style", "IDE0011:Add braces", Justification = "Generated code.")]
	public partial class ProxyWebViewController : UIViewController
	{
		public event EventHandler DidDisappear;

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning();
		}

		public override void ViewDidDisappear(bool animated)
		{
			base.ViewDidDisappear(animated);

			DidDisappear?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// It is cleared before refreshing, so it fires on one appearance only.
		/// </summary>
		public bool RefreshOnNextAppearance { private get; set; } = false;

		// Use this control as an Auth dialog rather than a plain WebView.
		public bool ActAsAuthDialog { get; private set; } = false;

		/// <summary>
		/// The default value has a null URL, cookie name and dictionary.
		/// </summary>
		public AuthDialogProperties ADProperties { get; private set; } = new AuthDialogProperties();
		public AuthDialogResult ADResult { get; private set; } = new AuthDialogResult();

		public void SetActAsAuthDialog(AuthDialogProperties adProperties)
		{
			ADProperties = adProperties;
			ActAsAuthDialog = true;
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			WebView.NavigationDelegate = new WkNavigationFlunky(this);
			WebView.AllowsLinkPreview = false;

			// ActAsAuthDialog is read here once, so SetActAsAuthDialog must be called before the
			// view loads.
			if (ActAsAuthDialog)
			{
				// Because we aren't clipping to safe area.
				NavigationBar.BarTintColor = UIColor.SystemBackground;

				// In auth mode Close, Stop and the title are blanked, Refresh stays, and no swipe
				// or title tap is added.
				CloseButton.Enabled = false;
				CloseButton.Title = "";
				StopButton.Enabled = false;
				StopButton.Title = "";
				TitleLabel.Enabled = false;
				TitleLabel.Text = "";
			}
			else
			{
				CloseButton.Title = BTN_Close;
				RefreshButton.Title = BTN_Refresh;
				StopButton.Title = BTN_Stop;

				EdgeGestureRecognizer ScreenEdgePan = new EdgeGestureRecognizer(BackWasClicked);
				View.AddGestureRecognizer(ScreenEdgePan);
				ScreenEdgePan.CancelsTouchesInView = true;

				TitleLabel.UserInteractionEnabled = true;
				TitleLabel.AddGestureRecognizer(new ProxyGestureRecognizer(TitleLabelTapped));
			}

			/*
			 * UIKit's NSHttpCookieStorage is not the same as WebKit's WKHttpCookieStore.
			 * We need to ensure we pick up cookies from the right source.
			 * Apparently setting a delegate will cause it to synchronize cookies first.
			 */
			WebView.Configuration.WebsiteDataStore.HttpCookieStore.AddObserver(new ProxyCookieObserver(this));
		}

		public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();

			// The web view keeps its top and stretches to the bottom. With the view 800 high and
			// the web view's top at 64, its height becomes 736.
			if (!ActAsAuthDialog)
			{
				// Move the webview relative to whichever bars we have revealed.
				WebView.Frame = new CGRect(WebView.Frame.Location, new CGSize(View.Bounds.Width, View.Bounds.Height - WebView.Frame.Top));
			}
		}

		public override void ViewDidAppear(bool animated)
		{
			if (RefreshOnNextAppearance)
			{
				RefreshOnNextAppearance = false;

				Refresh();
			}
		}

		public void RegisterUrlSchemeHandler(string Scheme, IWebViewControllerUrlSchemeHandler Handler)
		{
			// Needs to be called pre-navigation.
			WebView.Configuration.SetUrlSchemeHandler(new UrlSchemeHandler(Handler), Scheme);
		}

		public void Refresh()
		{
			// There seem to be conditions in which this can't be done, and no way to find out before trying.
			try
			{
				// Reload is tried up to four times until IsLoading turns true. If it is still not
				// loading after the fourth try, an error is shown.
				nint RefreshTryCount = 0;
				nint RefreshTimeout = 4;
				do
				{
					RefreshTryCount++;
					WebView.Reload();
				} while ((!WebView.IsLoading) && RefreshTryCount < RefreshTimeout);

				if (!WebView.IsLoading)
				{
					// In auth mode, dismissing the error closes the controller.
					ShowError("There was a problem refreshing this page's data.", ActAsAuthDialog);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
				ShowError(ex.Message, ActAsAuthDialog);
			}
		}

		private void OnWebViewLoadError(object? sender, UIWebErrorArgs e)
		{
			// TitleLabel holds the host of the last committed navigation.
			string Message = "There was a problem viewing the " + TitleLabel.Text + " page. The Internet connection may have been interrupted, or the site may be temporarily unavailable.";
			// This runs before the error, so OnLoaded handlers are told on failure too.
			NotifyLoaded();
			ShowError(Message, ActAsAuthDialog);
		}

		void OnControlEvent(object sender, EventArgs e)
		{
		}

		void OnCookiesReceived(NSHttpCookie[] cookies)
		{
		}

		private void OnWebViewLoadStarted()
		{
			UpdateUIState(UIState.Working);
		}

		private void OnWebViewLoadFinished()
		{
			UpdateUIState(UIState.Ready);
			NotifyLoaded();
		}

		#region WebView Callback Handlers

		/// <summary>
		/// Pass though new URLs. This function is called on the initial URL and after any redirections.
		/// </summary>
		/// <param name="url"></param>
		public void OnWebViewCommitNavigation(NSUrl url)
		{
			Trace.WriteLine($"{this.GetType().Name}.OnWebViewCommitNavigation({url})"); // eg about::blank
			TitleLabel.Text = url.Host;
		}

		/// <summary>
		/// Note whenenver we receive a redirect, and perform processing accordingly.
		/// </summary>
		/// <param name="url">The redirect's destination.</param>
		public void OnWebViewReceivedRedirect(NSUrl url)
		{
			Trace.WriteLine($"{this.GetType().Name}.OnWebViewReceivedRedirect({url})");
		}
		#endregion

		#region User Interface Handling

		/// <summary>
		/// Alter the toolbar UI according to the current state of the progress indicator.
		/// </summary>
		/// <param name="NewState">One of the supported enumerated possibilities.</param>
		private void UpdateUIState(UIState NewState)
		{
			bool UIWorking = (NewState == UIState.Working);

			StopButton.Enabled = UIWorking;

			InvokeOnMainThread(() =>
			{
				if (UIWorking)
				{
					ActivityDisplay.StartAnimating();
				}
				else
				{
					ActivityDisplay.StopAnimating();
				}

				UIApplication.SharedApplication.NetworkActivityIndicatorVisible = UIWorking;
			});
		}

		[SuppressMessage("Performance", "CA1822:Mark members as static", Justification = "Event handler.")]
		private void BackWasClicked()
		{
			// Note in this context, "Back" and "Forward" navigate through the web view's browsing history. Which in this case is not very
			// useful.
		}

		/// <summary>
		/// Present a dialog box outlining a serious problem.
		/// </summary>
		/// <param name="Message">Explain what is going on.</param>
		/// <param name="CloseOnDismiss">Whether to close the whole page after the user dismisses the message.</param>
		private void ShowError(string Message, bool CloseOnDismiss)
		{
			UIAlertController oops = UIAlertController.Create("Problem", Message, UIAlertControllerStyle.ActionSheet);

			// CloseAction ignores its sender; the 1 carries no meaning.
			oops.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Destructive, _ => { if (CloseOnDismiss) { CloseAction(NSObject.FromObject(1)); } }));
			PresentViewController(oops, true, null);
		}

		private void TitleLabelTapped()
		{
			// The handler is read at tap time; if it is null, Settings and Proxy Email do nothing.
			IWebViewTitleNotification NotificationHandler = Proxy.Mono.IOS.ProxyUIApplication.SharedInstanceAs<Proxy.Mono.IOS.ProxyUIApplication>().NotificationHandler;
			new Proxy.Mono.IOS.PlatformStyleDialog(this,
				"About this tool...",
				"WebView",
				this.WCVersion,
				"Confirm",
				"Ok",
				"Settings",
				s => { if (NotificationHandler != null) { NotificationHandler.WebView_HandleSettingsCall(null); } },
				"Proxy Email",
				s => { if (NotificationHandler != null) { NotificationHandler.WebView_HandleGetHelp(); } }
				);
		}

		partial void CloseAction(NSObject sender)
		{
			// A pushed controller is popped with its bar revealed; a presented one is dismissed.
			if (NavigationController != null)
			{
				// Pushed (web consoles list): back to it, with its bar
				NavigationController.NavigationBarHidden = false;
				NavigationController.PopViewController(true);
				return;
			}
			DismissViewController(true, null);
		}

		partial void RefreshAction(NSObject sender)
		{
			Refresh();
		}

		partial void StopAction(NSObject sender)
		{
			WebView.StopLoading();
		}
		#endregion

		#region Changable Properties

		public string WCVersion { get; private set; } = "WebViewControl ( [undefined] )";
		#endregion


		internal class WkNavigationFlunky : WKNavigationDelegate
		{
			private readonly ProxyWebViewController Controller;

			public WkNavigationFlunky(ProxyWebViewController controller)
			{
				Controller = controller;
			}

			#region WKNavigationDelegate Class Members

			[Export("webView:decidePolicyForNavigationAction:")]
			public override void DecidePolicy(WKWebView webView, WKNavigationAction navigation, Action<WKNavigationActionPolicy> action)
			{
				// Every branch must call action once. Where an alert is shown, the navigation
				// waits until the user taps a button.
				NSUrl Url = navigation.Request.Url;

				// OK lets the preview link load; "Stay here." cancels it.
				if (Url.Scheme == "preview")
				{
					// WebView has Link Preview disabled, which includes scheme specific behaviour.

					UIAlertController PopupBlocked = UIAlertController.Create("Internal scheme", "Don't leave the website like that.", UIAlertControllerStyle.ActionSheet);
					PopupBlocked.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, (obj) => { action.Invoke(WKNavigationActionPolicy.Allow); }));
					PopupBlocked.AddAction(UIAlertAction.Create("Stay here.", UIAlertActionStyle.Destructive, (obj) => { action.Invoke(WKNavigationActionPolicy.Cancel); }));
					Controller.PresentViewController(PopupBlocked, true, null);

					return;
				}

				// Ignore navigation requests which do not load a new page.
				if ((Controller.WebView.Url?.AbsoluteUrl == Url.AbsoluteUrl) || ((Controller.WebView.Url?.Path != null) && Controller.WebView.Url.Host == Url.Host && Controller.WebView.Url.Path == Url.Path))
				{
					// Reached for the same URL, or for the same host and path where only the query
					// or fragment differs. This comes before the tel and new-window checks.
					action(WKNavigationActionPolicy.Allow);

					return;
				}

				if (Url.Scheme == "tel")
				{
					if (UIApplication.SharedApplication.CanOpenUrl(Url))
					{
						UIApplication.SharedApplication.OpenUrl(Url);
						// The number is handed to the system and the web view stays on its page.
						action(WKNavigationActionPolicy.Cancel);
					}
					else
					{
						UIAlertController PopupBlocked = UIAlertController.Create("Unable to open telephone URL", "Request was unable to be passed to the device.", UIAlertControllerStyle.ActionSheet);
						// OK lets the web view try the tel URL itself.
						PopupBlocked.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, (obj) => { action.Invoke(WKNavigationActionPolicy.Allow); }));
						PopupBlocked.AddAction(UIAlertAction.Create("Stay here.", UIAlertActionStyle.Destructive, (obj) => { action.Invoke(WKNavigationActionPolicy.Cancel); }));
						Controller.PresentViewController(PopupBlocked, true, null);
					}

					return;
				}

				// A null target frame is a request for a new window. OK allows it; "Stay here."
				// cancels it.
				if (navigation.TargetFrame == null)
				{
					UIAlertController PopupBlocked = UIAlertController.Create(
						"Website Popup Blocked",
						"Navigation to "
						+ Url.Host
						+ " by "
						+ Controller.TitleLabel.Text
						+ " was requested, but denied.",
						UIAlertControllerStyle.ActionSheet);

					PopupBlocked.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, (obj) => { action.Invoke(WKNavigationActionPolicy.Allow); }));
					PopupBlocked.AddAction(UIAlertAction.Create("Stay here.", UIAlertActionStyle.Destructive, (obj) => { action.Invoke(WKNavigationActionPolicy.Cancel); }));
					Controller.PresentViewController(PopupBlocked, true, null);
				}
				else
				{
					action(WKNavigationActionPolicy.Allow);
				}
			}

			/// <summary>
			/// Notes the beginning of a request.
			/// </summary>
			/// <param name="webView"></param>
			/// <param name="navigation"></param>
			[Export("webView:didStartProvisionalNavigation:")]
			public override void DidStartProvisionalNavigation(WKWebView webView, WKNavigation? navigation)
			{
				Controller.OnWebViewLoadStarted();
			}

			/// <summary>
			/// Accommodates redirection.
			/// </summary>
			/// <param name="webView"></param>
			/// <param name="navigation"></param>
			[Export("webView:didReceiveServerRedirectForProvisionalNavigation:")]
			public override void DidReceiveServerRedirectForProvisionalNavigation(WKWebView webView, WKNavigation? navigation)
			{
				Controller.OnWebViewReceivedRedirect(webView.Url);
			}

			/// <summary>
			/// Notes successful termination of a request.
			/// </summary>
			/// <param name="webView"></param>
			/// <param name="navigation"></param>
			[Export("webView:didFinishNavigation:")]
			public override void DidFinishNavigation(WKWebView webView, WKNavigation? navigation)
			{
				Controller.OnWebViewLoadFinished();

				// OnWebViewLoadFinished has already run, so OnLoaded fires even when an alert
				// follows.
				if (webView.Url == null)
				{
					UIAlertController PopupBlocked = UIAlertController.Create("Internal Error", "WebView claims success but loaded nothing at all.", UIAlertControllerStyle.ActionSheet);
					PopupBlocked.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Destructive, _ => Controller.CloseAction(NSObject.FromObject(1))));
					Controller.PresentViewController(PopupBlocked, true, null);

					return;
				}

				// Ignore non-particularlised loads.
				if (webView.Url.ToString() == "about:blank")
				{
					UIAlertController PopupBlocked = UIAlertController.Create("Internal Error", "WebView claims success but loaded nothing of use.", UIAlertControllerStyle.ActionSheet);
					PopupBlocked.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, _ => Controller.CloseAction(NSObject.FromObject(1))));
					Controller.PresentViewController(PopupBlocked, true, null);

					return;
				}

				// Only plain http prompts. OK sets the title from the URL again.
				if (webView.Url.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase))
				{
					UIAlertController OfferInsecureLoad = UIAlertController.Create(null, "You loaded a web page without any kind of the transport layer security.", UIAlertControllerStyle.ActionSheet);
					OfferInsecureLoad.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, _ => Controller.OnWebViewCommitNavigation(webView.Url)));
					Controller.PresentViewController(OfferInsecureLoad, true, null);
				}
			}

			/// <summary>
			/// Notifies us of navigation commitment, ie un-cancellable progress towards LoadFinished.
			/// </summary>
			/// <param name="webView"></param>
			/// <param name="navigation"></param>
			[Export("webView:didCommitNavigation:")]
			public override void DidCommitNavigation(WKWebView webView, WKNavigation? navigation)
			{
				if (webView.Url == null)
				{
					Debug.WriteLine($"Current URL >{Controller?.WebView.Url}<");
				}
				else
				{
					Debug.WriteLine($"'{this.GetType().Name}.DidCommitNavigation' NotIsNullOrEmpty >{webView.Url}<");
					Controller.OnWebViewCommitNavigation(webView.Url);
				}
			}

			/// <summary>
			/// Allow validation of user authentication.
			/// </summary>
			/// <param name="webView"></param>
			/// <param name="challenge"></param>
			[Export("webView:didReceiveAuthenticationChallenge:completionHandler:")]
			public override void DidReceiveAuthenticationChallenge(WKWebView webView, NSUrlAuthenticationChallenge challenge, Action<NSUrlSessionAuthChallengeDisposition, NSUrlCredential?> completionHandler)
			{
				// Server trust is left to the system's default evaluation; only other methods
				// reach the handler.
				if (challenge.ProtectionSpace.AuthenticationMethod == "NSURLAuthenticationMethodServerTrust")
				{
					completionHandler(NSUrlSessionAuthChallengeDisposition.PerformDefaultHandling, null);
					return;
				}

				IWebViewSensitiveInformationHandler NotificationHandler = ProxyUIApplication.SharedInstanceAs<ProxyUIApplication>().NotificationHandler;

				if (NotificationHandler != null)
				{
					// Zero means the first attempt, so the handler is asked. Any other value means
					// a credential was rejected.
					if (challenge.PreviousFailureCount == 0)
					{
						// Call your credential system.
						string? username = null;
						string? password = null;

						// Host comes from the web view's current URL, not from the challenge.
						string? Host = webView.Url?.Host;

						if (!string.IsNullOrEmpty(Host) && (NotificationHandler != null))
						{
							NotificationHandler.GetWebViewHandlerCredential(Host, ref username, ref password);
							if (username != null && password != null)
							{
								// ForSession keeps the credential for this session only.
								completionHandler(NSUrlSessionAuthChallengeDisposition.UseCredential, new NSUrlCredential(username, password, NSUrlCredentialPersistence.ForSession));
								return;
							}
							else
							{
								string Error = $"No username or password were supplied for {Host}.";
								Trace.WriteLine(Error);
								// The challenge is answered before the alert, so the load goes on
								// without credentials while OK waits to close.
								completionHandler(NSUrlSessionAuthChallengeDisposition.PerformDefaultHandling, null);

								UIAlertController CredentialsMissing = UIAlertController.Create("Credentials missing", Error, UIAlertControllerStyle.ActionSheet);
								CredentialsMissing.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, (obj) => { Controller.CloseAction(null); }));
								Controller.PresentViewController(CredentialsMissing, true, null);
								return;
							}
						}

						// No handler to supply user credentials.
						string IncompleteAuth = $"Authentication required for {Host}, but they are not available.";
						// Reached when Host is null or empty.
						Trace.WriteLine(IncompleteAuth);
						completionHandler(NSUrlSessionAuthChallengeDisposition.PerformDefaultHandling, null);

						UIAlertController AuthUnavailable = UIAlertController.Create("Credentials unavailable", IncompleteAuth, UIAlertControllerStyle.ActionSheet);
						AuthUnavailable.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, _ => Controller.CloseAction(null)));
						Controller.PresentViewController(AuthUnavailable, true, null);
					}
					else
					{
						// Failure handler.
						string FailingHost = (Controller.WebView.Url?.Host == null) ? "" : Controller.WebView.Url.Host + ": ";
						// For example, "host1: Login attempt failed.", or just "Login attempt
						// failed." when there is no host.
						string AuthFailed = $"{FailingHost}Login attempt failed.";

						UIAlertController AuthError = UIAlertController.Create("Credentials Rejected", AuthFailed, UIAlertControllerStyle.ActionSheet);
						AuthError.AddAction(
							UIAlertAction.Create("Retry", UIAlertActionStyle.Destructive, obj =>
							{
								// Retry cancels this challenge and reloads, which starts the login
								// over.
								completionHandler(NSUrlSessionAuthChallengeDisposition.CancelAuthenticationChallenge, null);
								webView.Reload();
							}));
						AuthError.AddAction(
							UIAlertAction.Create("Cancel", UIAlertActionStyle.Default, obj =>
							{
								// Cancel answers the challenge before closing the controller.
								completionHandler(NSUrlSessionAuthChallengeDisposition.PerformDefaultHandling, null);
								Controller.CloseAction(null);
							}));
						Controller.PresentViewController(AuthError, true, null);
					}
				}
				else
				{
					throw new Exception("Nobody has to handle logins.");
				}
			}

			/// <summary>
			/// Most of the possible problems.
			/// </summary>
			/// <param name="webView"></param>
			/// <param name="navigation"></param>
			/// <param name="error"></param>
			// has been observed immediately preceding  DidFinishNavigation 
			[Export("webView:didFailNavigation:withError:")]
			public override void DidFailNavigation(WKWebView webView, WKNavigation? navigation, NSError error)
			{
				// Cancelled and 102 come from a newer load or a policy cancel, such as tel or
				// "Stay here.", so they are only logged.
				if (error.Code == (nint)NSUrlError.Cancelled)
				{
					Trace.WriteLine($"'({this.GetType().Name}).DidFailNavigation' NSUrlError.Cancelled.");
				}
				else if (error.Code == 102) // WKErrorFrameLoadInterruptedByPolicyChange
				{
					// https://developer.apple.com/documentation/webkit/wkerrorcode/1613062-framloadinterruptedbypolicychang
					Trace.WriteLine($"'({this.GetType().Name}).DidFailNavigation' WKErrorFrameLoadInterruptedByPolicyChange.");
				}
				else if (error.Code == (nint)NSUrlError.ServerCertificateHasBadDate)
				{
					// A certificate with a bad date: Try again reloads and Cancel closes.
					UIAlertController UnableToValidate = UIAlertController.Create(
						"The HTTPS connection to " + Controller.TitleLabel.Text + " was not able to be fully validated.",
						@"The security certificate for this site is time-expired. The HTTPS link cannot be trusted without a valid security certificate.

If you wish to explore this link anyway, tap Try Again. You may click through warning pages until the file or page appears.",
						UIAlertControllerStyle.ActionSheet);

					UnableToValidate.AddAction(UIAlertAction.Create("Try again.", UIAlertActionStyle.Destructive, _ => webView.Reload()));
					UnableToValidate.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Default, _ => Controller.CloseAction(null)));
					Controller.PresentViewController(UnableToValidate, true, null);
				}
				else
				{
					if (webView.Url == null)
					{
						Debug.WriteLine($"Current URL >{Controller?.WebView.Url}<");
					}
					else
					{
						Debug.WriteLine($"Current URL >{webView.Url}<");
					}

					Trace.WriteLine($" {error.Code} '({this.GetType().Name}).DidFailNavigation': {error.Description}");
					// OnWebViewLoadError does not use its arguments, so nulls are passed.
					Controller.OnWebViewLoadError(null, null!);
				}
			}

			/// <summary>
			/// Early errors mostly.
			/// </summary>
			/// <param name="webView"></param>
			/// <param name="navigation"></param>
			/// <param name="error"></param>
			[Export("webView:didFailProvisionalNavigation:withError:")]
			public override void DidFailProvisionalNavigation(WKWebView webView, WKNavigation? navigation, NSError error)
			{
				// Unlike DidFailNavigation, Cancelled and 102 share one branch here and are logged
				// under the DidFailNavigation name.
				if (error.Code == (nint)NSUrlError.Cancelled || error.Code == 102)
				{
					Trace.WriteLine($"'({this.GetType().Name}).DidFailNavigation' NSUrlError.Cancelled. >( {Controller.TitleLabel.Text} ).");
				}
				else if (error.Code == (nint)NSUrlError.ServerCertificateHasBadDate)
				{
					UIAlertController UnableToValidate = UIAlertController.Create(
						"The HTTPS connection to " + Controller.TitleLabel.Text + " was not able to be fully validated.",
						@"The security certificate for this site is time-expired. The HTTPS link cannot be trusted without a valid security certificate.

If you wish to explore this link anyway, tap Try Again. You may click through warning pages until the file or page appears.",
						UIAlertControllerStyle.ActionSheet);

					UnableToValidate.AddAction(
						UIAlertAction.Create(
							"Try again.",
							UIAlertActionStyle.Destructive,
							_ => webView.Reload()));

					UnableToValidate.AddAction(
						UIAlertAction.Create(
							"Cancel",
							UIAlertActionStyle.Default,
							_ => Controller.CloseAction(null)));

					Controller.PresentViewController(UnableToValidate, true, null);
				}
				else
				{
					if (webView.Url == null)
					{
						Debug.WriteLine($"Current URL >{Controller?.WebView.Url}<");
					}
					else
					{
						Debug.WriteLine($"Current URL >{webView.Url}<");
					}

					Trace.WriteLine($" {error.Code} '({this.GetType().Name}).DidFailProvisionalNavigation': {error.Description} ( {Controller.WebView.Url?.AbsoluteString} ).");
					Controller.OnWebViewLoadError(null, null!);
				}
			}
			#endregion
		}

		/// <summary>
		/// A struct, so SetActAsAuthDialog stores a copy. Later changes to the caller's value don't
		/// reach the controller, except through the shared PIMSignonInfo dictionary.
		/// </summary>
		public struct AuthDialogProperties
		{
			public NSUrl PIMSignonCompleteURL { get; set; }
			public string PIMSignonCookieName { get; set; }
			public Dictionary<string, string> PIMSignonInfo { get; set; }
		}

		public struct AuthDialogResult
		{
			public bool Success { get; set; }
			public string PIMSignonCookieValue { get; set; }
			public string Username { get; set; }
			public string Password { get; set; }
		}
	}
}
