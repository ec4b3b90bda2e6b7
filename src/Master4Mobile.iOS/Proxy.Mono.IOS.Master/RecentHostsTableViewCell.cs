/*
 * Table cell for one recent host. Each write-only property pushes its value into a designer-bound
 * label or image view, then marks the cell for redraw. The hosts controller fills the cell from a
 * session entry, and nothing reads the values back.
 */
using System;

using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    public partial class RecentHostsTableViewCell : UITableViewCell
    {

        #region Computed Properties
        /// <summary>
        /// The setters rely on the designer outlets being connected. That is the case once the cell
        /// comes from DequeueReusableCell; if an outlet were null, the set would throw.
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
        public string ProtocolInfo
        {
            set
            {
                ProtocolDisplay.Text = value;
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
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public RecentHostsTableViewCell(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public RecentHostsTableViewCell(NSCoder coder) : base(coder)
        {
        }
        #endregion
    }



}
