using Foundation;

namespace Proxy.Mono.IOS.Master
{
    [Register("RecentHostsTableViewCell")]
    partial class RecentHostsTableViewCell
    {
        [Outlet]
        UIKit.UILabel GatewayDisplay { get; set; }

        [Outlet]
        UIKit.UILabel NameDisplay { get; set; }

        [Outlet]
        UIKit.UILabel ProtocolDisplay { get; set; }

        [Outlet]
        UIKit.UIImageView ThumbnailDisplay { get; set; }

        [Outlet]
        UIKit.UILabel UsernameDisplay { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (GatewayDisplay != null)
            {
                GatewayDisplay.Dispose();
                GatewayDisplay = null;
            }

            if (NameDisplay != null)
            {
                NameDisplay.Dispose();
                NameDisplay = null;
            }

            if (ProtocolDisplay != null)
            {
                ProtocolDisplay.Dispose();
                ProtocolDisplay = null;
            }

            if (ThumbnailDisplay != null)
            {
                ThumbnailDisplay.Dispose();
                ThumbnailDisplay = null;
            }

            if (UsernameDisplay != null)
            {
                UsernameDisplay.Dispose();
                UsernameDisplay = null;
            }
        }
    }
}
