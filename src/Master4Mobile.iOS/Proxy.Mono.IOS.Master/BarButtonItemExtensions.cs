using System;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	public static class BarButtonItemExtensions
	{
		// A bar button item showing the button, whose event calls the handler.
		public static UIBarButtonItem ToBarButtonItem(this UIButton Button, UIControlEvent Event, Action<NSObject> Handler)
		{
			// Every call adds another target, so converting the same button twice runs the handler
			// twice per event.
			Button.AddTarget((sender, e) => Handler((NSObject)sender), Event);
			return new UIBarButtonItem(Button);
		}
	}
}
