using CoreGraphics;
using Proxy.Mono.IOS.CommonControls;
using Foundation;
using UIKit;
using ObjCRuntime;

namespace Proxy.Mono.IOS.Master
	{
	/// <summary>
	/// UITableView subclass used for displaying Recent Web Consoles.
	/// </summary>
	/// <remarks>
	/// This class serves as the subclass of UITableView that is used to
	/// display the user's recently-used Web Consoles.
	/// </remarks>
	[Register("RecentWebConsoleView")]
	public class RecentWebConsoleView : UITableView
		{
		/// <summary>
		/// Used when the view is created in code.
		/// </summary>
		public RecentWebConsoleView ()
			{
			}

		/// <summary>
		/// Called when created from unmanaged code, e.g. from a storyboard.
		/// </summary>
		public RecentWebConsoleView (ObjCRuntime.NativeHandle handle)
			: base (handle)
			{
			}

		public override void LayoutSubviews ()
			{
			base.LayoutSubviews ();
			}

		void ReleaseDesignerOutlets ()
			{
			}
		}
	}
