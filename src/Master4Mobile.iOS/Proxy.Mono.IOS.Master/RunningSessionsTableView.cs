using CoreGraphics;
using Proxy.Mono.IOS.CommonControls;
using Foundation;
using UIKit;
using ObjCRuntime;

namespace Proxy.Mono.IOS.Master
	{
	/// <summary>
	/// A UITableview that is the base of the Running Session Table.
	/// </summary>
	[Register("RunningSessionsTableView")]
	public class RunningSessionsTableView : UITableView
		{
		/// <summary>
		/// Called by the runtime when the view is created from a storyboard or nib. The handle
		/// wraps the existing native object.
		/// </summary>
		public RunningSessionsTableView (ObjCRuntime.NativeHandle handle)
			: base (handle)
			{
			}

		void ReleaseDesignerOutlets ()
			{
			}
		}
	}
