/*
 * Tab bar root that can switch to the remote-control tab and give it a session to open, so other
 * code can jump straight into a session.
 */
using System;
using System.Linq;
using Foundation;
using PrxLog_IOS;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register(nameof(MainTabBarController))]
	public class MainTabBarController : UITabBarController
	{
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
		}

		// Shows the remote-control tab and opens the session there.
		public void OpenSessionDirect(RemoteControlSessionInfo Session)
		{
			ShowRemoteControl().OpenSessionDirect(Session);
		}

		// Selects the remote-control tab.
		public RemoteControlNavigationController ShowRemoteControl()
		{
			// First throws if no tab holds a RemoteControlNavigationController.
			var remoteControl = ViewControllers.OfType<RemoteControlNavigationController>().First();
			SelectedIndex = Array.IndexOf(ViewControllers, remoteControl);
			return remoteControl;
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
