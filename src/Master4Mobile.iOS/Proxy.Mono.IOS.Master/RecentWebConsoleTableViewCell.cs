/*
 * Table cell for one saved web console, showing its name and the text the controller passes as the
 * description, which is the console URL. Both properties are write-only and set the designer-bound
 * labels directly.
 */
using System;

using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    public partial class RecentWebConsoleTableViewCell : UITableViewCell
    {
        #region Computed Properties

        public string WebConsoleName
        {
            set
            {
                NameDisplay.Text = value;
            }
        }

        public string WebConsoleDescription
        {
            set
            {
                DescriptionDisplay.Text = value;
            }
        }
        #endregion

        // Called when created from unmanaged code
        public RecentWebConsoleTableViewCell(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public RecentWebConsoleTableViewCell(NSCoder coder) : base(coder)
        {
        }
    }
}
