using System.Runtime.CompilerServices;
using Foundation;
using Proxy.Mono.Utility.Web;
using UIKit;
using WebKit;

#pragma warning disable MEN001 // Member must have valid modifier(s)

namespace Proxy.Mono.IOS.WebViewControl;

internal static class Debug
{
	public static Proxy.Mono.Utility.EvvorioLog.Logger Log;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static Debug() { }
}
