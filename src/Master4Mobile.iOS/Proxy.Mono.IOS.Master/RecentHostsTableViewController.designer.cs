using Foundation;

namespace Proxy.Mono.IOS.Master
{
    [Register("RecentHostsTableViewController")]
    partial class RecentHostsTableViewController
    {
        [Action("EnterEditMode:")]
        partial void EnterEditMode(NSObject sender);

        void ReleaseDesignerOutlets()
        {
        }
    }
}
