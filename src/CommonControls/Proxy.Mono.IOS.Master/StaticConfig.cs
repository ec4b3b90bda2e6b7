using Foundation;

namespace Proxy.Mono.IOS.Master
{
	// The app's configuration values, kept in the user defaults.
	public static class StaticConfig
	{
		/// <summary>
		/// An absent key yields DefaultValue; nothing is stored until Set is called.
		/// </summary>
		public static string Get(string Key, string DefaultValue)
		{
			return NSUserDefaults.StandardUserDefaults.StringForKey(Key) ?? DefaultValue;
		}

		public static void Set(string Key, string Value)
		{
			NSUserDefaults.StandardUserDefaults.SetString(Value, Key);
		}
	}
}
