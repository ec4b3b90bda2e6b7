using Foundation;

namespace Proxy.Mono.IOS.Master
{
    [Register("RecentRecordingsNavigationController")]
    partial class RecentRecordingsNavigationController
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
