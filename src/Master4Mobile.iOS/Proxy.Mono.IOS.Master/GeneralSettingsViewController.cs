/*
 * Static table screen that edits the shared general settings. On load the controls are filled from
 * the settings object and the list-size label is refreshed. After that, each control's action
 * writes all five values back, not only the one that changed. The stepper both edits and holds the
 * maximum list size, and the label only mirrors it.
 */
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
			// ReadConfig must run before UpdateDisplay, because the label text comes from the
			// stepper's value, not from the settings.
			ReadConfig();
			UpdateDisplay();
		}

		void ReadConfig()
		{
			var settings = GeneralSettings.Instance;
			// The stepper clamps a stored value that lies outside its range, and a later
			// WriteConfig saves that clamped value.
			MaximumListSizeStepper.Value = settings.MaximumListSize;
			BlankHostScreenEntry.On = settings.BlankHostScreen;
			SuppressHostInputEntry.On = settings.SuppressHostInput;
			ManageVisualEffectsEntry.On = settings.ManageVisualEffects;
			FormsAuthAutoLogonEntry.On = settings.FormsAuthAutoLogon;
		}

		void WriteConfig()
		{
			var settings = GeneralSettings.Instance;
			// The cast truncates toward zero, so 12.7 would become 12.
			settings.MaximumListSize = (int)MaximumListSizeStepper.Value;
			settings.BlankHostScreen = BlankHostScreenEntry.On;
			settings.SuppressHostInput = SuppressHostInputEntry.On;
			settings.ManageVisualEffects = ManageVisualEffectsEntry.On;
			settings.FormsAuthAutoLogon = FormsAuthAutoLogonEntry.On;
		}

		void UpdateDisplay()
		{
			// N0 prints no decimals and adds group separators, so 1500 shows as 1,500 in an
			// English locale.
			MaximumListSizeDisplay.Text = $"{MaximumListSizeStepper.Value:N0}";
		}

		[Action("BlankHostScreenChanged:")]
		void BlankHostScreenChanged(NSObject sender) { WriteConfig(); }

		[Action("FormsAuthAutoLogonValueChanged:")]
		void FormsAuthAutoLogonValueChanged(NSObject sender) { WriteConfig(); }

		[Action("ManageVisualEffectsValueChanged:")]
		void ManageVisualEffectsValueChanged(NSObject sender) { WriteConfig(); }

		[Action("MaximumListSizeChanged:")]
		void MaximumListSizeChanged(NSObject sender)
		{
			// The label is refreshed first so that it follows the stepper, and then every
			// control's value is saved.
			UpdateDisplay();
			WriteConfig();
		}

		[Action("SuppressHostInputChanged:")]
		void SuppressHostInputChanged(NSObject sender) { WriteConfig(); }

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
