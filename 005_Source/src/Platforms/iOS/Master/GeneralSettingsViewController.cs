using System;
using Foundation;
using PrxLog_IOS;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register(nameof(GeneralSettingsViewController))]
	public class GeneralSettingsViewController : UITableViewController
	{
		[Outlet]
		UISwitch BlankHostScreenEntry { get; set; }

		[Outlet]
		UISwitch FormsAuthAutoLogonEntry { get; set; }

		[Outlet]
		UISwitch ManageVisualEffectsEntry { get; set; }

		[Outlet]
		UILabel MaximumListSizeDisplay { get; set; }

		[Outlet]
		UIStepper MaximumListSizeStepper { get; set; }

		[Outlet]
		UISwitch SuppressHostInputEntry { get; set; }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			ReadConfig();
			UpdateDisplay();
		}

		void ReadConfig()
		{
		}

		void WriteConfig()
		{
		}

		void UpdateDisplay()
		{
			MaximumListSizeDisplay.Text = $"{MaximumListSizeStepper.Value:N0}";
		}

		[Action("BlankHostScreenChanged:")]
		void BlankHostScreenChanged(NSObject sender) { }

		[Action("FormsAuthAutoLogonValueChanged:")]
		void FormsAuthAutoLogonValueChanged(NSObject sender) { }

		[Action("ManageVisualEffectsValueChanged:")]
		void ManageVisualEffectsValueChanged(NSObject sender) { }

		[Action("MaximumListSizeChanged:")]
		void MaximumListSizeChanged(NSObject sender) { }

		[Action("SuppressHostInputChanged:")]
		void SuppressHostInputChanged(NSObject sender) { }

		void ReleaseDesignerOutlets()
		{
			if (BlankHostScreenEntry != null)
			{
				BlankHostScreenEntry.Dispose();
				BlankHostScreenEntry = null;
			}

			if (FormsAuthAutoLogonEntry != null)
			{
				FormsAuthAutoLogonEntry.Dispose();
				FormsAuthAutoLogonEntry = null;
			}

			if (ManageVisualEffectsEntry != null)
			{
				ManageVisualEffectsEntry.Dispose();
				ManageVisualEffectsEntry = null;
			}

			if (MaximumListSizeDisplay != null)
			{
				MaximumListSizeDisplay.Dispose();
				MaximumListSizeDisplay = null;
			}

			if (MaximumListSizeStepper != null)
			{
				MaximumListSizeStepper.Dispose();
				MaximumListSizeStepper = null;
			}

			if (SuppressHostInputEntry != null)
			{
				SuppressHostInputEntry.Dispose();
				SuppressHostInputEntry = null;
			}
		}
	}
}
