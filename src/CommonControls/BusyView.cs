/*
 * Plain UIView subclass registered under the name BusyView, so a nib or storyboard can create it
 * through its native handle.
 */
using Foundation;
using ObjCRuntime;
using System;
using UIKit;

namespace Proxy.Mono.IOS.CommonControls
{
	[Register("BusyView")]
    public class BusyView : UIView
    {
	    public BusyView(IntPtr Handle) : base(Handle)
        {
        }

        public override void AwakeFromNib()
        {
	        base.AwakeFromNib();
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
