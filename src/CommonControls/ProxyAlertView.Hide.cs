using Foundation;

namespace Proxy.Mono.IOS.CommonControls
{
	public partial class ProxyAlertView
	{
		// Takes the alert off the window it was shown on; it no longer follows the device's turns.
		void Hide()
		{
			RemoveFromSuperview();
			if (orientationObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver(orientationObserver);
			// Cleared so that a later Show registers a new observer.
			orientationObserver = null;
		}
	}
}
