// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//

using Foundation;
using UIKit;
using System.CodeDom.Compiler;

using System.Runtime.CompilerServices;

namespace Proxy.Mono.IOS.Master
{
	[Register ("RemoteControlNavigationController")]
	public partial class RemoteControlNavigationController : UINavigationController
	{
		[GeneratedCode ("iOS Designer", "1.0")]
		[MethodImpl (MethodImplOptions.NoInlining)]
		void ReleaseDesignerOutlets ()
		{
		} // ReleaseDesignerOutlets

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void OpenSessionDirect (RemoteControlSessionInfo Session)
		{
			Session.Restart ();
			PushViewController (Session.Screen, true);
		} // OpenSessionDirect

	} // RemoteControlNavigationController
} // Proxy.Mono.IOS.Master
