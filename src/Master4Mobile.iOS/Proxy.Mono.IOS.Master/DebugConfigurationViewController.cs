/*
 * Lets the user turn debug logging on or off, pick a log level, and delete or share the log files.
 * The level's segmented control maps each segment by position to the names Enum.GetNames returns
 * for LogTypesEnum, which come in order of ascending underlying value. Segment i therefore stands
 * for the i-th name. ViewDidAppear reads the stored preferences into the controls. The change
 * handlers write back to the preferences at once and ask for a restart where logging behaviour
 * changes. The two Updating flags let a handler return early without saving.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using Proxy.Mono.IOS.CommonControls;

namespace Proxy.Mono.IOS.Master
{
    [Register("DebugConfigurationViewController")]
    public partial class DebugConfigurationViewController : UITableViewController
    {
        [Outlet]
        private UIKit.UISegmentedControl DebugLevelEntry { get; set; }

        public override void ViewDidLoad()
        {
            // Forward to base
            base.ViewDidLoad();

            // The handlers pass the control's current value instead of the event arguments, so the
            // target methods receive the new state directly.
            this.EnableSwitch.ValueChanged += (sender, e) => this.EnableStateChange(sender, this.EnableSwitch.On);
            this.DebugLevelEntry.ValueChanged += (sender, e) => this.DebugTypeEntry_SelectedIndexChanged(sender, this.DebugLevelEntry.SelectedSegment);
            // The log-files cell raises delete and share events, and this controller handles both.
            this.DebugLogFilesCell.DeleteLogsClicked += this.DebugLogFilesCell_DeleteLogsClicked;
            this.DebugLogFilesCell.ShareLogsClicked += this.DebugLogFilesCell_ShareLogsClicked;
        }

        public override void ViewDidAppear(bool animated)
        {
            // Forward to base
            base.ViewDidAppear(animated);

            // Check debug status
            this.EnableSwitch.On = Global.PreferenceOptions.DebugEnabled;

            // Map directly to the enum entries
            int DebugLevelIndex = 0;
            // Finds the segment for the stored level by walking the enum names until a value
            // equals DebugLevel. If the third name matches, the loop breaks with index 2.
            var EnumValues = Enum.GetNames(typeof(LogMessageType.LogTypesEnum));
            foreach (var EnumValue in EnumValues)
            {
                // Check for entry that matches the debug type
                if ((ulong)(LogMessageType.LogTypesEnum)Enum.Parse(typeof(LogMessageType.LogTypesEnum), EnumValue) ==
                    Global.PreferenceOptions.DebugLevel)
                    break;

                // Next index
                DebugLevelIndex++;
            }
            // If no name matches the stored value, the loop ends with the index equal to the name
            // count, so it falls back to the first segment.
            if (DebugLevelIndex >= EnumValues.Count())
                DebugLevelIndex = 0;

            // Select debug type
            this.DebugLevelEntry.SelectedSegment = DebugLevelIndex;

            // Update display
            this.DebugLogFilesCell.ShowLogsSize();
        }

        /// <summary>
        /// Asks for confirmation first, and only on Yes deletes both log stores and refreshes the
        /// size shown in the cell.
        /// </summary>
        private void DebugLogFilesCell_DeleteLogsClicked(object sender, DebugLogFilesTableViewCell e)
        {
            // Confirm
            this.DisplayAlert("", "Are you sure you want to delete all the log files?", "Yes", () => 
            {
                // Delete all log files
                Global.Logs.DeleteAll();
                // The mobile logs are cleared as well as the main logs, so nothing is left over
                // after the delete.
                Global.MobileLogs.DeleteAll();

                // Update display
                this.DebugLogFilesCell.ShowLogsSize();
            }, new string[] { "No" } );
        }

        /// <summary>
        /// Collects the log files and hands them to a new email activity controller kept in
        /// Global.LogExport, replacing any earlier one.
        /// </summary>
        private void DebugLogFilesCell_ShareLogsClicked(object sender, EventArgs e)
        {
            // Any failure while building the list or showing the view is logged and reported to
            // the user instead of being thrown.
            try
            {
                // Build list of files
                var LogFiles = Global.Logs.GetLogFiles(true, Global.GetViewController());

				// Dispose of prior export
				if (Global.LogExport != null)
				{
					// Get out of the list
					Global.LogExport = null;
				}

				// Get a new instance
				Global.LogExport = new ActivityEmailController();

				// Add list of generated logs
				foreach (string fileName in LogFiles)
                    Global.LogExport.Attachments.Add(Foundation.NSUrl.FromFilename(fileName));

                // Set message and send
                Global.LogExport.ExportMessage = "LANVEREX Proxy Mobile 4Mobile Logs";
				// The first argument appears to be a file name, and the second is the title passed
				// to the email activity view.
				Global.LogExport.ShowEmailActivityView("emailProxyLogsList.html", "Proxy Mobile Application Logs");
			}
			catch (Exception ex)
            {
                // Display error and clean up
                Global.Logs.LogException("EmailLogFilesButton_Click", ex);
				// On failure the export is cleared, so no half-built controller stays in the
				// global.
				Global.LogExport = null;
				Global.DisplayMessageDialog("Email Logs", "Unable to email the logs at this time due to an internal system error.");
			}
        }

        /// <summary>
        /// The confirm button runs onConfirm. Only the first entry of Buttons is used, and it has
        /// no handler, so that button just dismisses the alert.
        /// </summary>
        private void DisplayAlert(string Caption, string Message, string ConfirmButton, Action onConfirm, string[] Buttons = null)
        {
            // Build view
            var AlertView = UIAlertController.Create(Caption, Message, UIAlertControllerStyle.Alert);

            // Add actions for buttons
            AlertView.AddAction(UIAlertAction.Create(ConfirmButton, UIAlertActionStyle.Default, (alert) => { onConfirm(); }));
            // If Buttons is null or empty, the alert has only the confirm button.
            if (Buttons != null && Buttons.Count() >= 1)
            {
                AlertView.AddAction(UIAlertAction.Create(Buttons[0], UIAlertActionStyle.Default, null));
            }

            // Show it
            this.PresentViewController(AlertView, true, null);
        }

        /// <summary>
        /// When the user turns logging on while it was off and logs exist, the user is offered to
        /// delete them, with a restart only on Yes. The preference is written straight away, before
        /// the user answers, because presenting the alert does not wait.
        /// </summary>
        private void EnableStateChange(object sender, bool NewState)
        {
            // Check for updates
            if (this.UpdatingSwitches)
                return;

            // Check if enabling logging for the first time
            if (NewState && !Global.PreferenceOptions.DebugEnabled)
            {
                // Check if logs have been created
                if (Global.MobileLogs.HasLogs || Global.Logs.HasLogs)
                {
					// Ask to delete the logs
					this.DisplayAlert("Delete Logs", "Do you want to delete existing logs?", "Yes", () =>
					{
						// Delete the logs
						Global.MobileLogs.DeleteAll();
						Global.Logs.DeleteAll();

						// Require restart
						Global.DisplayMessageDialog("Restart Required", "Restart Application Required:\n\nThe mobile application must be restarted when enabling or disabling remote logging.", Global.RestartApplication);
					}, new string[] { "No" } );
                }
            }

            // Update enabled state for debugging
            Global.PreferenceOptions.DebugEnabled = NewState;
        }

        /// <summary>
        /// Selects the segment whose enum value equals the given flags. Zero selects the first
        /// segment, and an unmatched value also falls back to index 0.
        /// </summary>
        private void SelectDebugTypeEntryByFlags(ulong flags)
        {
            // Select entry by flags
            var EnumValues = Enum.GetNames(typeof(LogMessageType.LogTypesEnum));
            if ((ulong)flags == 0)
                this.DebugLevelEntry.SelectedSegment = 0;
            else
            {
                // Find the loggin type or entry
                int LoggingTypeIndex = 0;
                foreach (var EnumValue in EnumValues)
                {
                    // Check for entry that matches the debug type
                    if ((ulong)(LogMessageType.LogTypesEnum)Enum.Parse(typeof(LogMessageType.LogTypesEnum), EnumValue) == flags)
                        break;

                    // Next index
                    LoggingTypeIndex++;
                }

                // Select
                if (LoggingTypeIndex >= EnumValues.Count())
                    LoggingTypeIndex = 0;
                // This index is already limited to the range of names, so it always points at an
                // existing segment.
                this.DebugLevelEntry.SelectedSegment = LoggingTypeIndex;
            }
        }

        /// <summary>
        /// Turns the selected segment back into a value by taking the name at that position,
        /// parsing it and storing it as ulong. The index is read from the control, not from
        /// NewDebugType.
        /// </summary>
        private void DebugTypeEntry_SelectedIndexChanged(object sender, nint NewDebugType)
        {
            // Check for updates
            if (this.UpdatingLoggingType)
                return;

            // Save new debug type
            LogMessageType.LogTypesEnum NewLogType = (LogMessageType.LogTypesEnum)
                     Enum.Parse(typeof(LogMessageType.LogTypesEnum), Enum.GetNames(typeof(LogMessageType.LogTypesEnum))[this.DebugLevelEntry.SelectedSegment]);
            // Any change is saved and then prompts for a restart, because the message says logging
            // changes take full effect only after one.
            Global.PreferenceOptions.DebugLevel = (ulong)NewLogType;

            // Show requires restart message
            Global.DisplayMessageDialog("Restart Required", "Restart Application Required:\n\nThe mobile application must be restarted for logging changes to take full effect.", Global.RestartApplication);
        }

        /// <summary>
        /// While true, the enable switch handler returns without saving.
        /// </summary>
        private bool UpdatingSwitches { get; set; }

        /// <summary>
        /// While true, the level handler returns without saving or prompting.
        /// </summary>
        private bool UpdatingLoggingType { get; set; }

        /// <summary>
        /// The null check makes repeated calls harmless.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (DebugLevelEntry != null)
            {
                DebugLevelEntry.Dispose();
                DebugLevelEntry = null;
            }
        }
    }
}
