/*
 * Lists recordings from RemoteControlSessionList.RecentRecordings and opens the chosen one through
 * the tab bar controller, as a session is opened. Row numbers are used as positions in that store
 * for counting, filling cells and deleting, so its order must not change between calls. Each
 * appearance reloads the table, sets the title and subscribes again to ApplicationBecameActive,
 * which reloads too. An Edit/Done button toggles editing, and a committed edit removes the entry.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;

using Proxy.Mono.Common.Util;

namespace Proxy.Mono.IOS.Master
{

    public partial class RecentRecordingsTableViewController : UITableViewController
    {

        #region Override Methods		
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }

        public override nint RowsInSection(UITableView tableView, nint section)
        {
            return RemoteControlSessionList.RecentRecordings.Keys.Count();
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // Row N reads entry N through ItemAt, while CommitEditingStyle removes
            // Keys.ElementAt(N), so both must resolve to the same recording.
            var recording = RemoteControlSessionList.RecentRecordings.ItemAt((int)indexPath.Row);
            // The cast assumes the prototype with this identifier is a
            // RecentRecordingsTableViewCell.
            var cell = (RecentRecordingsTableViewCell)tableView.DequeueReusableCell("RecentRecordingsTableViewCell");
            cell.Name = recording.Hostname;
            cell.GatewayName = recording.GatewayDisplayString;
            cell.Username = recording.Username;
            cell.RecordingLength = recording.RecordingLength;
            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
            // The cast below requires this controller to be hosted in a MainTabBarController.
            RemoteControlSessionInfo recordingFile = RemoteControlSessionList.RecentRecordings.ItemAt((int)indexPath.Row);

            ((MainTabBarController)TabBarController).OpenSessionDirect(recordingFile);
		}

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            //Reload our table view so that we display any cached host data that was cached on the background thread
            RefreshTable();

            //Make sure the title is set correctly
            NavigationController.TopViewController.Title = "Recordings";

            //Add an event notification so that we can refresh the table
            NSNotificationCenter.DefaultCenter.RemoveObserver(this);
            // Removing first keeps a single registration across appearances. The selector string
            // must match the Export on ApplicationBecameActiveAction.
            NSNotificationCenter.DefaultCenter.AddObserver(this, new ObjCRuntime.Selector("ApplicationBecameActiveAction:"), new NSString("ApplicationBecameActive"), null);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Invoked on the notification's posting thread, so the reload goes through RefreshTable.
        /// </summary>
        [Export("ApplicationBecameActiveAction:")]
        public void ApplicationBecameActiveAction(NSNotification Notification)
        {
            LogFacade.Instance.LogTrace("ApplicationBecameActive");

            //Reload our table view so that we display any cached host data that was cached on the background thread
            RefreshTable();
        }

        public override void CommitEditingStyle(UITableView tableView, UITableViewCellEditingStyle editingStyle, NSIndexPath indexPath)
        {
            // Any editing style is treated as a delete of the key at this row position.
            RemoteControlSessionList.RecentRecordings.Remove(RemoteControlSessionList.RecentRecordings.Keys.ElementAt((int)indexPath.Row));

            // The model must already be one entry shorter here, or UITableView rejects the row
            // deletion.
            tableView.DeleteRows(new NSIndexPath[] { indexPath }, UITableViewRowAnimation.Fade);
        }
        #endregion

        #region Private Methods	

        private void RefreshTable()
        {
            // UIKit views may only be reloaded on the main thread.
            UIApplication.SharedApplication.InvokeOnMainThread(delegate
			{
                TableView.ReloadData();
            });
        }

        /// <summary>
        /// Flips editing on each tap and installs a new bar button wired back here: Done while
        /// editing, Edit otherwise.
        /// </summary>
        partial void EnterEditMode(NSObject sender)
        {
            if (TableView.Editing)
            {
                TableView.SetEditing(false, true);
                NavigationItem.LeftBarButtonItem = UIButton.FromType(UIButtonType.InfoLight).ToBarButtonItem(UIControlEvent.TouchUpInside, EnterEditMode);
                NavigationItem.LeftBarButtonItem.Image = null;
                NavigationItem.LeftBarButtonItem.SystemItem = UIBarButtonSystemItem.Edit;
                NavigationItem.LeftBarButtonItem.Title = "Edit";
            }
            else
            {
                TableView.SetEditing(true, true);
                NavigationItem.LeftBarButtonItem = UIButton.FromType(UIButtonType.InfoLight).ToBarButtonItem(UIControlEvent.TouchUpInside, EnterEditMode);
                NavigationItem.LeftBarButtonItem.Image = null;
                NavigationItem.LeftBarButtonItem.SystemItem = UIBarButtonSystemItem.Done;
                NavigationItem.LeftBarButtonItem.Title = "Done";
            }
        }

        #endregion
    }

}
