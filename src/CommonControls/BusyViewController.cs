/*
 * Runs a busy overlay made of a spinner and caption, subcaption and extra-info labels, all wired
 * as outlets from a nib or storyboard. The spinner starts when the view loads, and Start and Stop
 * switch it on and off. Each write-only caption property sets the text of its label and makes that
 * label visible.
 */
using UIKit;
using Foundation;
using ObjCRuntime;
using System.Linq;

namespace Proxy.Mono.IOS.CommonControls
{
	[Register("BusyViewController")]
    public class BusyViewController : UIViewController
    {
	    public override void ViewDidLoad()
        {
            // Perform any additional setup after loading the view, typically from a nib.
            base.ViewDidLoad();
			// The caption label stays hidden until Caption is set, because that setter is what
			// unhides it.
			ProgressTextDisplay.Hidden = true;
			ActivityIndicator.StartAnimating();
        }

	    public string Caption
	    {
			set
			{
				ProgressTextDisplay.Text = value;
				ProgressTextDisplay.Hidden = false;
			}
	    }
	    public string SubCaption
	    {
			set
			{
				SubheaderDisplay.Text = value;
				SubheaderDisplay.Hidden = false;
			}
	    }
	    public string ExtraInfo
	    {
			set
			{
				ExtraInfoDisplay.Text = value;
				ExtraInfoDisplay.Hidden = false;
			}
	    }

	    public void Start()
	    {
			ActivityIndicator.StartAnimating();
	    }

	    public void Stop()
	    {
			ActivityIndicator.StopAnimating();
	    }

	    public override void ViewWillLayoutSubviews()
	    {
			// Clears the parent view's background so the overlay shows whatever lies beneath it;
			// the view must already have a superview when layout begins.
			View.Superview.BackgroundColor = UIColor.Clear;
			base.ViewWillLayoutSubviews();
	    }

		public override void	DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
		{
		}
		[Outlet]
		UIActivityIndicatorView ActivityIndicator
		{
			set;
			get;
		}
		[Outlet]
		UILabel ExtraInfoDisplay
		{
			set;
			get;
		}
		[Outlet]
		UILabel ProgressTextDisplay
		{
			set;
			get;
		}
		[Outlet]
		UILabel SubheaderDisplay
		{
			set;
			get;
		}

		void ReleaseDesignerOutlets()
		{
		}
    }
}
