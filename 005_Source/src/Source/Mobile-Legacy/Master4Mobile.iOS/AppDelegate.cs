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

		public override void OnResignActivation (UIApplication application)
			{
			}

		public override void DidEnterBackground (UIApplication application)
			{
			// App is now running in the background
			var vc = (UINavigationController)Window.RootViewController;
			}

		public override void WillEnterForeground (UIApplication application)
			{
			// App is now running in the foreground
			var vc = (UINavigationController)Window.RootViewController;

			var nv = (UINavigationController)vc.TopViewController;
			if (nv.TopViewController is SessionWindowView)
				{
				var svw = (SessionWindowView)nv.TopViewController;
				svw.MoveSessionViewerToClick (null, null);
				}
			}

		public override void WillTerminate (UIApplication application)
			{
			}
		}
	#endregion //class AppDelegate
	}
