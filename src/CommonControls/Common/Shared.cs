using Foundation;

namespace Proxy.Mono.IOS.CommonControls.Common
{
	/// <summary>
	/// Read anew on each access; empty when the bundle has no short version key.
	/// </summary>
	public static class Shared
	{
		public static class Constants
		{
			// The app's version, as its Info.plist gives it.
			public static string ApplicationVersion => NSBundle.MainBundle.InfoDictionary[(NSString)"CFBundleShortVersionString"]?.ToString() ?? "";
		}
	}
}
