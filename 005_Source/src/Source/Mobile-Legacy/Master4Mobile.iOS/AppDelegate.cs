using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
	{
	#region class AppDelegate
	[Register("AppDelegate")]
	public class AppDelegate : UIApplicationDelegate
		{
		#region Local Vars
		private UIWindow window;
		#endregion // Local Vars

		public override UIWindow Window
			{
			get { return window; }
			set { window = value; }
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
			if (nv?.TopViewController is RemoteControlScreen)
				{
				var svw = (RemoteControlScreen)nv.TopViewController;
				svw.OnUIApplicationWillEnterForegroundNotification (null);
				}
			}

		public override void WillTerminate (UIApplication application)
			{
			}
		}
	#endregion //class AppDelegate
	}
