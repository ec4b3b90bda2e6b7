using Foundation;

namespace Proxy.Mono.IOS.Master
{
    [Register("RecentWebConsoleViewController")]
    partial class RecentWebConsoleViewController
    {
        [Action("EnterEditMode:")]
        partial void EnterEditMode(NSObject sender);

        void ReleaseDesignerOutlets()
        {
        }
    }
}
