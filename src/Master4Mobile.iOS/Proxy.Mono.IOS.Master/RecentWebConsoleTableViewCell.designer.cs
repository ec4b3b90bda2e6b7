using Foundation;

namespace Proxy.Mono.IOS.Master
{
    [Register("RecentWebConsoleTableViewCell")]
    partial class RecentWebConsoleTableViewCell
    {
        [Outlet]
        UIKit.UILabel DescriptionDisplay { get; set; }

        [Outlet]
        UIKit.UILabel NameDisplay { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (DescriptionDisplay != null)
            {
                DescriptionDisplay.Dispose();
                DescriptionDisplay = null;
            }

            if (NameDisplay != null)
            {
                NameDisplay.Dispose();
                NameDisplay = null;
            }
        }
    }
}
