/*
 * Table cell wrapping a segmented control that picks a debug type. A user's selection is forwarded
 * as the raw segment index through DebugTypeEntryChanged, and the owner sets the shown selection
 * through the write-only DebugType property.
 */
using System;
using Foundation;
using ObjCRuntime;
using PrxLog_IOS;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register(nameof(DebugTypeTableViewCell))]
	public class DebugTypeTableViewCell : UITableViewCell
	{
		public event EventHandler<nint> DebugTypeEntryChanged;

		[Outlet]
		UISegmentedControl DebugTypeEntry { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			DebugTypeEntry.ValueChanged += DebugTypeEntry_ValueChanged;
		}

		void DebugTypeEntry_ValueChanged(object sender, EventArgs e)
		{
			NotifyDebugTypeEntryChanged(DebugTypeEntry.SelectedSegment);
		}

		void NotifyDebugTypeEntryChanged(nint NewDebugType)
		{
			DebugTypeEntryChanged?.Invoke(this, NewDebugType);
		}

		public nint DebugType
		{
			set
			{
				// Setting SelectedSegment in code does not fire ValueChanged, so no change event
				// is raised here.
				DebugTypeEntry.SelectedSegment = value;
			}
		}

		void ReleaseDesignerOutlets()
		{
			if (DebugTypeEntry != null)
			{
				DebugTypeEntry.Dispose();
				DebugTypeEntry = null;
			}
		}
	}
}
