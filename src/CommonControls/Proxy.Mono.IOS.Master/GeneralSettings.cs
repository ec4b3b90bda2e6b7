using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	/// <summary>
	/// Typed access to the app preferences. StaticConfig stores strings, so each read parses and
	/// each write formats.
	/// </summary>
	public class GeneralSettings
	{
		// Configuration key and default value for the maximum size of the connection list
		const string MaximumListSizeConfigKey = "AppPreference_MaxRecentItems";
		/// <summary>
		/// Kept as a string because StaticConfig stores strings; int.Parse turns it into 20.
		/// </summary>
		const string DefaultMaximumListSize	 = "20";

		// Configuration key and default value for whether to manage hwnd visua effects or not
		const string ManageVisualEffectsConfigKey = "AppPreference_ManageVisualEffects";
		const bool	 DefaultManageVisualEffects = true;

		// Configuration key and default value for whether to suppress host user input or not
		const string SuppressHostInputConfigKey = "AppPreference_SuppressHostInput";
		const bool   DefaultSuppressHostInput = false;

		// Configuration key and default value for whether to blank the host session or not
		const string BlankHostScreenConfigKey = "AppPreference_BlankHostScreen";
		const bool   DefaultBlankHostScreen = false;
		
		// Configuration key and default value for whether or not the session should
		// try to automatically log on
		const string FormsAuthAutoLogonConfigKey = "AppPreference_FormsAuthAutoLogon";
		const bool	 DefaultFormsAuthAutoLogon = true;
		
		/// <summary>
		/// One shared instance; every instance reads and writes the same stored keys.
		/// </summary>
		public static GeneralSettings Instance = new GeneralSettings();
		
		public GeneralSettings()
		{
		}
		public int MaximumListSize
        {
            get
            {
                // A stored value that is not an integer makes this throw FormatException.
                return int.Parse(StaticConfig.Get(MaximumListSizeConfigKey, DefaultMaximumListSize));
            }
            set
            {
				StaticConfig.Set(MaximumListSizeConfigKey, value.ToString());
            }
        }
		public bool ManageVisualEffects
        {
            get
            {
                // bool.ToString writes True or False, which bool.Parse reads back ignoring case;
                // any other stored text throws FormatException.
                return bool.Parse(StaticConfig.Get(ManageVisualEffectsConfigKey, DefaultManageVisualEffects.ToString()));
            }
            set
            {
                StaticConfig.Set(ManageVisualEffectsConfigKey, value.ToString());
            }
        }
		public bool SuppressHostInput
        {
            get
            {
                return bool.Parse(StaticConfig.Get(SuppressHostInputConfigKey, DefaultSuppressHostInput.ToString()));
            }
            set
            {
                StaticConfig.Set(SuppressHostInputConfigKey, value.ToString());
            }
        }
		public bool BlankHostScreen
        {
            get
            {
                return bool.Parse(StaticConfig.Get(BlankHostScreenConfigKey, DefaultBlankHostScreen.ToString()));
            }
            set
            {
                StaticConfig.Set(BlankHostScreenConfigKey, value.ToString());
            }
        }
		public bool FormsAuthAutoLogon
        {
            get
            {
                return bool.Parse(StaticConfig.Get(FormsAuthAutoLogonConfigKey, DefaultFormsAuthAutoLogon.ToString()));
            }
            set
            {
                StaticConfig.Set(FormsAuthAutoLogonConfigKey, value.ToString());
            }
        }
	}
}
