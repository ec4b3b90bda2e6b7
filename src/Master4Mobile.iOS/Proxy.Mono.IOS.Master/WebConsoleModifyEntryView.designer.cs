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
    [Register ("WebConsoleModifyEntryView")]
    partial class WebConsoleModifyEntryView
    {
    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UITextField AddressEntry { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UIBarButtonItem CancelButton { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UINavigationItem MainNavigationItem { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UITextField NameEntry { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UINavigationBar NavigationBar { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UITextField PortEntry { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UISegmentedControl ProtocolEntry { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UIBarButtonItem SaveButton { get; set; }

    	[Outlet]
    	[GeneratedCode ("iOS Designer", "1.0")]
    	UIKit.UIBarButtonItem StopButton { get; set; }

    	void ReleaseDesignerOutlets ()
    	{
    		if (AddressEntry != null) {
    			AddressEntry.Dispose ();
    			AddressEntry = null;
    		}

    		if (CancelButton != null) {
    			CancelButton.Dispose ();
    			CancelButton = null;
    		}

    		if (MainNavigationItem != null) {
    			MainNavigationItem.Dispose ();
    			MainNavigationItem = null;
    		}

    		if (NameEntry != null) {
    			NameEntry.Dispose ();
    			NameEntry = null;
    		}

    		if (NavigationBar != null) {
    			NavigationBar.Dispose ();
    			NavigationBar = null;
    		}

    		if (PortEntry != null) {
    			PortEntry.Dispose ();
    			PortEntry = null;
    		}

    		if (ProtocolEntry != null) {
    			ProtocolEntry.Dispose ();
    			ProtocolEntry = null;
    		}

    		if (SaveButton != null) {
    			SaveButton.Dispose ();
    			SaveButton = null;
    		}

    		if (StopButton != null) {
    			StopButton.Dispose ();
    			StopButton = null;
    		}
    	}
    }
}
