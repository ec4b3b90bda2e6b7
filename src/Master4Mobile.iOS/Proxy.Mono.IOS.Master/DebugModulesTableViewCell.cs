/*
 * Table cell for one debug module. The owner sets the name and the switch state through write-only
 * properties, and toggling the switch raises an event carrying the new on/off value. Setting
 * ModuleEnabled in code raises no event, because only the switch's action does.
 */
using System;
using Foundation;
using PrxLog_IOS;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register(nameof(DebugModulesTableViewCell))]
	public class DebugModulesTableViewCell : UITableViewCell
	{
		public event EventHandler<bool> DebugModuleEnableStateChanged;

		[Outlet]
		UISwitch ModuleDebugEnableEntry { get; set; }

		[Outlet]
		UILabel ModuleNameDisplay { get; set; }

		public string ModuleName
		{
			set
			{
				ModuleNameDisplay.Text = value;
			}
		}

		public bool ModuleEnabled
		{
			set
			{
				ModuleDebugEnableEntry.On = value;
			}
		}

		void NotifyDebugModuleEnableStateChanged(bool NewState)
		{
			DebugModuleEnableStateChanged?.Invoke(this, NewState);
		}

		[Action("EnableAction:")]
		void EnableAction(NSObject sender)
		{
			// The sender is cast to UISwitch, so this action must be wired only to a switch.
			NotifyDebugModuleEnableStateChanged(((UISwitch)sender).On);
		}

		void ReleaseDesignerOutlets()
		{
			if (ModuleDebugEnableEntry != null)
			{
				ModuleDebugEnableEntry.Dispose();
				ModuleDebugEnableEntry = null;
			}

			if (ModuleNameDisplay != null)
			{
				ModuleNameDisplay.Dispose();
				ModuleNameDisplay = null;
			}
		}
	}
}
