/*
 * Table cell for one recent recording. Each write-only property writes its value into a
 * designer-bound label or image view and marks the cell for redraw. RecordingLength takes a number
 * of seconds and shows it as hours, minutes and seconds.
 */
using System;

using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    public partial class RecentRecordingsTableViewCell : UITableViewCell
    {

        #region Computed Properties
        /// <summary>
        /// No getters exist, so the cell keeps no copy of these values apart from the views
        /// themselves.
        /// </summary>
        public string Name
        {
            set
            {
                NameDisplay.Text = value;
                SetNeedsDisplay();
            }
        }
        public UIImage Thumbnail
        {
            set
            {
                ThumbnailDisplay.Image = value;
                SetNeedsDisplay();
            }
        }
        public string GatewayName
        {
            set
            {
                GatewayDisplay.Text = value;
                SetNeedsDisplay();
            }
        }
        public string Username
        {
            set
            {
                UsernameDisplay.Text = value;
                SetNeedsDisplay();
            }
        }

        public double RecordingLength
        {
            set
            {
                // Seconds are formatted as h:mm:ss; for example, 3725 becomes 1:02:05. A NaN value
                // makes TimeSpan.FromSeconds throw.
                RecordingLengthDisplay.Text = TimeSpan.FromSeconds(value).ToString(@"h\:mm\:ss");
                SetNeedsDisplay();
            }
        }
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public RecentRecordingsTableViewCell(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public RecentRecordingsTableViewCell(NSCoder coder) : base(coder)
        {
        }
        #endregion
    }
}
