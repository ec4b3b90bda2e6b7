using Foundation;

namespace Proxy.Mono.IOS.Master
{
    [Register("RecentRecordingsTableViewController")]
    partial class RecentRecordingsTableViewController
    {
        [Action("EnterEditMode:")]
        partial void EnterEditMode(NSObject sender);

        void ReleaseDesignerOutlets()
        {
        }
    }
}
