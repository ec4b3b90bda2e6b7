// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    [Register ("RunningSessionsTableViewCell")]
    partial class RunningSessionsTableViewCell
    {
    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UILabel GatewayDisplay { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UILabel NameDisplay { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UIImageView ThumbnailDisplay { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UILabel UsernameDisplay { get; set; }

    	void ReleaseDesignerOutlets ()
    	{
    		if (GatewayDisplay != null) {
    			GatewayDisplay.Dispose ();
    			GatewayDisplay = null;
    		}

    		if (NameDisplay != null) {
    			NameDisplay.Dispose ();
    			NameDisplay = null;
    		}

    		if (ThumbnailDisplay != null) {
    			ThumbnailDisplay.Dispose ();
    			ThumbnailDisplay = null;
    		}

    		if (UsernameDisplay != null) {
    			UsernameDisplay.Dispose ();
    			UsernameDisplay = null;
    		}
    	}
    }
}
