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
    [Register ("RunningSessionsViewController")]
    partial class RunningSessionsViewController
    {
    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	RunningSessionsTableView MainTableView { get; set; }

    	void ReleaseDesignerOutlets ()
    	{
    		if (MainTableView != null) {
    			MainTableView.Dispose ();
    			MainTableView = null;
    		}
    	}
    }
}
