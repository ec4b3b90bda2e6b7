namespace Proxy.Mono.IOS.CommonControls
{
	public partial class ProxyAlertView
	{
		// Takes the alert off the window it was shown on.
		void Hide()
		{
			RemoveFromSuperview();
		}
	}
}
