using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    partial class DebugConfigurationViewController
    {
        [Outlet]
        UISwitch EnableSwitch { get; set; }

        [Outlet]
        DebugLogFilesTableViewCell DebugLogFilesCell { get; set; }
    }
}
