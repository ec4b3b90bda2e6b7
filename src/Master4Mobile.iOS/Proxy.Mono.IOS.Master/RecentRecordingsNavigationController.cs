/*
 * Navigation controller for the recordings list that only calls the base implementation on
 * appearance.
 */
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    public partial class RecentRecordingsNavigationController : UINavigationController
    {
	    #region Override Methods
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }
        #endregion
    }
}
