/*
 * Binds a table cell's segmented control to the shared debug logger's level. Segments are titled
 * with level numbers, and picking one sets the logger's level at once.
 */
using System;
using Foundation;
using ObjCRuntime;
using PrxLog_IOS;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register(nameof(DebugLevelTableViewCell))]
	public class DebugLevelTableViewCell : UITableViewCell
	{
		[Outlet]
		UISegmentedControl DebugLevelEntry { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			SetupDebugLevelDisplay();
			DebugLevelEntry.ValueChanged += DebugLevelEntryValueChanged;
		}

		void SetupDebugLevelDisplay()
		{
			// The segment index and its title both equal the level's numeric value, which the cast
			// in the change handler relies on.
			for (int i = (int)DebugLevel.Fatal; i <= (int)DebugLevel.All; ++i)
				DebugLevelEntry.SetTitle(i.ToString(), i);
		}

		void DebugLevelEntryValueChanged(object? sender, EventArgs e)
		{
			DebugLogger.Instance.DebugLevel = (DebugLevel)DebugLevelEntry.SelectedSegment;
		}

		void ReleaseDesignerOutlets()
		{
			if (DebugLevelEntry != null)
			{
				DebugLevelEntry.Dispose();
				DebugLevelEntry = null;
			}
		}
	}
}
