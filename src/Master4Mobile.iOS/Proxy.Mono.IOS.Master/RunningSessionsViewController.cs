/*
 * Lists the running remote-control sessions; the row count, the cell contents and the selection
 * all index RemoteControlSessionList.RunningSessions by row, so its order must stay the same
 * between these calls.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using Foundation;
using UIKit;
using Proxy.Mono.IOS.CommonControls;

namespace Proxy.Mono.IOS.Master
{
	[SuppressMessage("Interoperability","CA1422:Validate platform compatibility",Justification="<Pending>")]
	[SuppressMessage("Interoperability","CA1416:Platform compatibility",Justification="<Pending>")]
	public partial class RunningSessionsViewController : UITableViewController
	{
		public override nint RowsInSection(UITableView tableView, nint section)
		{
			// The section argument is ignored, so all sessions form one list.
			return RemoteControlSessionList.RunningSessions.Keys.Count();
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var session = RemoteControlSessionList.RunningSessions.ItemAt((int)indexPath.Row);
			// The cast relies on this identifier producing a RunningSessionsTableViewCell; the
			// Thumbnail property is not set here.
			var cell = (RunningSessionsTableViewCell)tableView.DequeueReusableCell("RunningSessionsTableViewCell");
			cell.Name = session.Hostname;
			cell.GatewayName = session.GatewayDisplayString;
			cell.Username = session.Username;
			return cell;
		}

		// Back to the session's open screen, in the remote-control tab.
		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			var session = RemoteControlSessionList.RunningSessions.ItemAt((int)indexPath.Row);
			var remoteControl = ((MainTabBarController)TabBarController).ShowRemoteControl();
			// If this session's screen is already on top, nothing changes; otherwise the stack is
			// popped to its root without animation so that only this screen sits above the root.
			if (remoteControl.TopViewController != session.Screen)
			{
				remoteControl.PopToRootViewController(false);
				remoteControl.PushViewController(session.Screen, true);
			}
		}
	}
}
