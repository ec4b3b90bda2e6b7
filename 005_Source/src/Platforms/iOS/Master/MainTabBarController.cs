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

		public void OpenSessionDirect(RemoteControlSessionInfo Session)
		{
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
