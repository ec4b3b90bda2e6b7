/*
 * Sends debug messages to a logger named "WebViewControl", which is created on first write and
 * then kept in the public static Log field.
 */
using System.Runtime.CompilerServices;
using Foundation;
using Proxy.Mono.Utility.Web;
using UIKit;
using WebKit;

#pragma warning disable MEN001 // Member must have valid modifier(s)

namespace Proxy.Mono.IOS.WebViewControl;

internal static class Debug
{
	public static Proxy.Mono.Utility.PrxLog.Logger Log;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static Debug() { }

	/// <summary>
	/// A Log that is already set is reused, so a logger assigned from outside replaces the default
	/// one.
	/// </summary>
	public static void WriteLine(string Message) => (Log ??= new Proxy.Mono.Utility.PrxLog.Logger("WebViewControl")).Debug(Message);
}
