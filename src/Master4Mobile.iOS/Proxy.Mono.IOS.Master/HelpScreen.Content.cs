using System;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	public partial class HelpScreen
	{
		// The help page of the app bundle.
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Help.html must be at the root of the app bundle.
			WebContentView.LoadRequest(new NSUrlRequest(NSUrl.FromFilename(NSBundle.MainBundle.PathForResource("Help", "html"))));
		}

		public override void ViewDidDisappear(bool animated)
		{
			base.ViewDidDisappear(animated);
			// ViewDidDisappear also fires when another screen covers this one, so Closed can be
			// raised then too.
			Closed?.Invoke(this, EventArgs.Empty);
		}
	}
}
