using Foundation;
using Proxy.Mono.IOS.WebViewControl;
using UIKit;

namespace Proxy.Mono.IOS.Master
	{
	#region class AppDelegate
	[Register("AppDelegate")]
	public class AppDelegate : UIApplicationDelegate, IWebViewSensitiveInformationHandler
		{
		#region Local Vars
		private UIWindow window;
		#endregion // Local Vars

		public override UIWindow Window
			{
			get { return window; }
			set { window = value; }
			}

		public override bool FinishedLaunching (UIApplication application, NSDictionary launchOptions)
			{
			// The web view asks this app for credentials and hands it its About dialog's choices
			ProxyUIApplication.SharedInstanceAs<ProxyUIApplication> ().NotificationHandler = this;
			// Returning true lets the launch go on.
			return true;
			}

		// A web console link (cc4i://...) opened on the device enters the web consoles list.
		public override bool OpenUrl (UIApplication application, NSUrl url, NSDictionary options)
			{
			// The link is added and the list saved, and the URL is always reported as handled.
			var webConsoles = new WebConsoleList ();
			webConsoles.AddByConnectionUrl (url);
			webConsoles.Save ();
			return true;
			}

		// The stored web console credentials, else the gateway's, for the host.
		public void GetWebViewHandlerCredential (string Host, ref string Username, ref string Password)
			{
			// A web console entry wins over a gateway one. When neither exists, Username and
			// Password stay as passed in.
			var credential = Global.Credentials.Find (Global.CredentialKeyEnum.WebConsole, Host) ?? Global.Credentials.Find (Global.CredentialKeyEnum.Gateway, Host);
			if (credential != null)
				{
				Username = credential.User;
				Password = credential.Password;
				}
			}

		/// <summary>
		/// The settings screen is taken to be the last tab; the root must be a UITabBarController,
		/// or the cast throws.
		/// </summary>
		public void WebView_HandleSettingsCall (object Sender)
			{
			((UITabBarController)Window.RootViewController).SelectedIndex = ((UITabBarController)Window.RootViewController).ViewControllers.Length - 1;
			}

		public void WebView_HandleGetHelp ()
			{
			// The help screen comes from the storyboard of the root controller.
			Global.GetViewController ().PresentViewController (Window.RootViewController.Storyboard.InstantiateViewController ("HelpScreen"), true, null);
			}

		public override void OnActivated (UIApplication application)
			{
			// The lists refresh what the background brought
			NSNotificationCenter.DefaultCenter.PostNotificationName ("ApplicationBecameActive", null);
			}

		public override void OnResignActivation (UIApplication application)
			{
			}

		public override void DidEnterBackground (UIApplication application)
			{
			// App is now running in the background
			var vc = (UITabBarController)Window.RootViewController;

			// Only a remote control screen on top of the selected tab's navigation stack is told.
			// A tab that is not a navigation controller gives null and is skipped.
			var nv = vc.SelectedViewController as UINavigationController;
			if (nv?.TopViewController is RemoteControlScreen)
				{
				((RemoteControlScreen)nv.TopViewController).OnUIApplicationDidEnterBackgroundNotification (null);
				}
			}

		public override void WillEnterForeground (UIApplication application)
			{
			// App is now running in the foreground
			var vc = (UITabBarController)Window.RootViewController;

			var nv = vc.SelectedViewController as UINavigationController;
			// The same rule as on entering the background applies to the screen told here.
			if (nv?.TopViewController is RemoteControlScreen)
				{
				var screen = (RemoteControlScreen)nv.TopViewController;
				screen.OnUIApplicationWillEnterForegroundNotification (null);
				}
			}

		public override void WillTerminate (UIApplication application)
			{
			}
		}
	#endregion //class AppDelegate
	}
