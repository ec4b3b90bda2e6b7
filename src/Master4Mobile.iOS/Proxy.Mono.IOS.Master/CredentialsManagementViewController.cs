/*
 * Shows the stored credentials and lets the user clear them one key at a time. Every time the view
 * appears, and after each clear, UpdateDisplay rewrites three outlets: the full recorded entries,
 * and the current user names for the Gateway and Web Console keys. The courier is set up on load
 * so that background async responses come back on the UI thread.
 */
using System;

using Foundation;
using UIKit;
using Proxy.Mono.IOS.CommonControls;


namespace Proxy.Mono.IOS.Master
{
    [Register("CredentialsManagementViewController")]
    public class CredentialsManagementViewController : UITableViewController
    {
        [Outlet]
        private UIKit.UITextView CredentialsDisplay { get; set; }

        [Outlet]
        private UIKit.UILabel GatewayCredentialsInfoDisplay { get; set; }

        [Outlet]
        private UIKit.UILabel WebConsoleCredentialsInfoDisplay { get; set; }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

            // Set the courier for the background async responses on the UI thread
            Proxy.Mono.IOS.CommonControls.Courier.Initialize();
		}

        /// <summary>
        /// The display is refreshed on every appearance, not only on load, so credentials changed
        /// on other screens show up when the user returns.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // Update the credentials display
            this.UpdateDisplay();
        }

        /// <summary>
        /// Copies the entries text into the text view as is, with no formatting.
        /// </summary>
        private void DumpCredentials()
        {
            // Load entries
            string Entries = Global.Credentials.RecordedEntries;

            // Update credentials info
            this.CredentialsDisplay.Text = Entries;
        }

        /// <summary>
        /// Both info labels are rebuilt from the stored names on every call, so they always match
        /// the store after a clear.
        /// </summary>
        private void UpdateDisplay()
        {
            // Show / Update the credentials
            this.DumpCredentials();

            // Update info texts
            this.GatewayCredentialsInfoDisplay.Text = string.Format("Current user name: {0}, Gateway", Global.Credentials.Name(Global.CredentialKeyEnum.Gateway));
            // The Web Console label follows the same format as the Gateway label, with its own
            // key.
            this.WebConsoleCredentialsInfoDisplay.Text = string.Format("Current user name: {0}, Web Console", Global.Credentials.Name(Global.CredentialKeyEnum.WebConsole));
        }

        //
        // Actions
        //
        [Action("ClearGatewayCredentialsAction:")]
		private void ClearGatewayCredentialsAction(Foundation.NSObject sender)
        {
            // Clear credentials
            Global.Credentials.Clear(Global.CredentialKeyEnum.Gateway);

            // Update display
            this.UpdateDisplay();
        }

		/// <summary>
		/// Clears only the Web Console key and leaves the Gateway credentials alone, then redraws
		/// all three outlets.
		/// </summary>
		[Action("ClearWebConsoleCredentialsAction:")]
		private void ClearWebConsoleCredentialsAction(Foundation.NSObject sender)
		{
			// Clear credentials
			Global.Credentials.Clear(Global.CredentialKeyEnum.WebConsole);

			// Update display
			this.UpdateDisplay();
		}

		/// <summary>
		/// Each outlet is disposed and then nulled, so a repeated call skips it.
		/// </summary>
		private void ReleaseDesignerOutlets()
        {
            if (CredentialsDisplay != null)
            {
                CredentialsDisplay.Dispose();
                CredentialsDisplay = null;
            }

            if (GatewayCredentialsInfoDisplay != null)
            {
                GatewayCredentialsInfoDisplay.Dispose();
                GatewayCredentialsInfoDisplay = null;
            }

            if (WebConsoleCredentialsInfoDisplay != null)
            {
                WebConsoleCredentialsInfoDisplay.Dispose();
                WebConsoleCredentialsInfoDisplay = null;
            }
        }
    }
}
