/*
 * Help view controller that exposes a Closed event to subscribers.
 */
using System;
using Foundation;
using UIKit;
using WebKit;

namespace Proxy.Mono.IOS.Master
{
	[Register("HelpScreen")]
	public partial class HelpScreen : UIViewController
	{
		#region Public events

		public event EventHandler Closed;
		#endregion
	}
}
