/*
 * Table cell that shows the total size of the debug logs and turns its two storyboard buttons into
 * share and delete events for the owning controller. The size is read only when the cell loads, so
 * ShowLogsSize must be called again after the logs change, for example after a delete.
 */
using System;
using Foundation;
using PrxLog_IOS;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register(nameof(DebugLogFilesTableViewCell))]
	public class DebugLogFilesTableViewCell : UITableViewCell
	{
		public event EventHandler ShareLogsClicked;
		public event EventHandler<DebugLogFilesTableViewCell> DeleteLogsClicked;

		[Outlet]
		UITextField LogFilesSize { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			ShowLogsSize();
		}

		public void ShowLogsSize()
		{
			LogFilesSize.Text = $"{DebugLogger.Instance.LogsSize.ByteSizeString(2)}";
		}

		void NotifyShareLogsClicked()
		{
			ShareLogsClicked?.Invoke(this, EventArgs.Empty);
		}

		void NotifyDeleteLogsClicked()
		{
			// Passes the cell itself as event data so the handler can refresh its size display.
			DeleteLogsClicked?.Invoke(this, this);
		}

		[Action("DeleteLogsAction:")]
		void DeleteLogsAction(NSObject sender)
		{
			NotifyDeleteLogsClicked();
		}

		[Action("ShareLogsAction:")]
		void ShareLogsAction(NSObject sender)
		{
			NotifyShareLogsClicked();
		}

		void ReleaseDesignerOutlets()
		{
			if (LogFilesSize != null)
			{
				LogFilesSize.Dispose();
				LogFilesSize = null;
			}
		}
	}
}
