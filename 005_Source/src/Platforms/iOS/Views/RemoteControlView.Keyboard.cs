using UIKit;

namespace Proxy.Mono.IOS.Master
{
    public partial class RemoteControlView
    {
        // The modifier keys held on a hardware keyboard.
        private UIKeyModifierFlags hardwareKeyboardModifiers;
    }
}
