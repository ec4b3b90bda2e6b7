using System;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register("ConfigurationSplitViewController")]
	public class ConfigurationSplitViewController : UISplitViewController
	{
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Setup for open master view - if not collapsed (small screen)
			this.PreferredPrimaryColumnWidthFraction = 1f / 3f;
			this.ShowsSecondaryOnlyButton = false;

			// Setup split view delegate
			this.Delegate = new SplitViewDelegate();
		}

		private void ReleaseDesignerOutlets()
		{
		}

		internal class SplitViewDelegate : UISplitViewControllerDelegate
		{
		}
	}
}
