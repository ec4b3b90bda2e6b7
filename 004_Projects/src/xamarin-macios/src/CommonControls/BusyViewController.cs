using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.CommonControls {
	[Register ("BusyViewController")]
	public class BusyViewController : UIViewController {
		public override void ViewDidLoad () { }
		public string Caption { set { } }
		public string SubCaption { set { } }
		public string ExtraInfo { set { } }
		public void Start () { }
		public void Stop () { }
		public override void ViewWillLayoutSubviews () { }
		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation) { }
		[Outlet]
		UIActivityIndicatorView ActivityIndicator { set { } }
		[Outlet]
		UILabel ExtraInfoDisplay { set { } }
		[Outlet]
		UILabel ProgressTextDisplay { set { } }
		[Outlet]
		UILabel SubheaderDisplay { set { } }
		void ReleaseDesignerOutlets () { }
	}
}
