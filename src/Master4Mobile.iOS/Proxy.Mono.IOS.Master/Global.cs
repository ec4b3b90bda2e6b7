using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreFoundation;
using Foundation;
using Proxy.Mono.Utility.PrxLog;
using Proxy.Mono.Utility.PrxLog.Logging;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	// What the Configuration, Credentials and Debug screens share: preferences, stored credentials, log files and dialogs.
	public static class Global
	{
		/// <summary>
		/// Member names are the credential realms (see RealmOf). Renaming one stops it matching
		/// credentials already stored.
		/// </summary>
		public enum CredentialKeyEnum
		{
			Gateway,
			WebConsole
		}

		public static ConfigurationValues Configuration { get; } = new ConfigurationValues();

		public static PreferenceValues PreferenceOptions { get; } = new PreferenceValues();

		public static CredentialStore Credentials { get; } = new CredentialStore();

		// The logging service's files, and the mobile log's.
		public static LogFiles Logs { get; } = new LogFiles(() => LogConstants.LOG_PATH, "*" + ProxyPortLog.MobileConstants.LOG_EXTENSION + "-*.log*");

		/// <summary>
		/// The folder is a function, so the path is computed on every listing.
		/// </summary>
		public static LogFiles MobileLogs { get; } = new LogFiles(() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "data"), "*.log");

		public static ActivityEmailController LogExport { get; set; }

		public static string GetAddressProtocol(string Protocol, string Host, int Port) => Protocol + Host + ":" + Port;

		// The screen shown now.
		public static UIViewController GetViewController()
		{
			// Returns null when there is no key window. Otherwise it walks to the topmost
			// presented controller.
			var controller = UIApplication.SharedApplication.KeyWindow?.RootViewController;
			while (controller?.PresentedViewController != null)
				controller = controller.PresentedViewController;
			return controller;
		}

		public static void DisplayMessageDialog(string Caption, string Message, Action OnDismiss = null)
		{
			var alert = UIAlertController.Create(Caption, Message, UIAlertControllerStyle.Alert);
			alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, _ => OnDismiss?.Invoke()));
			// Throws NullReferenceException when GetViewController returns null.
			GetViewController().PresentViewController(alert, true, null);
		}

		// An iOS app cannot start itself again: it ends, with its logs written, and the user starts it.
		public static void RestartApplication()
		{
			Application.FlushLogs();
			CFRunLoop.Main.Stop();
		}

		/// <summary>
		/// The properties stay null or 0 until UpdateView has run.
		/// </summary>
		public class ConfigurationValues
		{
			public string WebLoaderEntryHost { get; private set; }

			public int WebLoaderEntryPort { get; private set; }

			public string GatewayLoginHost { get; private set; }

			public int GatewayLoginPort { get; private set; }

			// Reads the configuration again.
			public void UpdateView()
			{
				var defaults = NSUserDefaults.StandardUserDefaults;
				WebLoaderEntryHost = defaults.StringForKey("AppPreference_WebLoaderHost") ?? "localhost";
				// A missing or non-numeric port falls back to 80, and to 443 for the gateway.
				WebLoaderEntryPort = int.TryParse(defaults.StringForKey("AppPreference_WebLoaderPort"), out var port) ? port : 80;
				GatewayLoginHost = defaults.StringForKey("AppPreference_GatewayHost") ?? "localhost";
				GatewayLoginPort = int.TryParse(defaults.StringForKey("AppPreference_GatewayPort"), out port) ? port : 443;
			}
		}

		public class PreferenceValues
		{
			public string GatewayHost => NSUserDefaults.StandardUserDefaults.StringForKey("AppPreference_GatewayHost") ?? "localhost";

			public int GatewayPort => int.TryParse(NSUserDefaults.StandardUserDefaults.StringForKey("AppPreference_GatewayPort"), out var port) ? port : 443;

			public bool DebugEnabled
			{
				// Stored as "True"/"False". Anything else, including no entry, reads as false.
				get => NSUserDefaults.StandardUserDefaults.StringForKey("AppPreference_DebugEnabled") == bool.TrueString;
				set => NSUserDefaults.StandardUserDefaults.SetString(value.ToString(), "AppPreference_DebugEnabled");
			}

			public ulong DebugLevel
			{
				// A missing or non-numeric value reads as 0, None.
				get => ulong.TryParse(NSUserDefaults.StandardUserDefaults.StringForKey("AppPreference_DebugType"), out var level) ? level : 0;
				set => NSUserDefaults.StandardUserDefaults.SetString(value.ToString(), "AppPreference_DebugType");
			}
		}

		// The credentials the sessions and the web view stored, by the realm of their protection space.
		public class CredentialStore
		{
			public static string RealmOf(CredentialKeyEnum Key) => Key.ToString();

			/// <summary>
			/// Flattens each protection space's user-to-credential dictionary. A null Key yields
			/// every realm, and each call queries storage again.
			/// </summary>
			IEnumerable<(NSUrlProtectionSpace Space, NSUrlCredential Credential)> Entries(CredentialKeyEnum? Key = null) =>
				NSUrlCredentialStorage.SharedCredentialStorage.AllCredentials
					.SelectMany(s => ((NSDictionary)s.Value).Values.Select(c => ((NSUrlProtectionSpace)s.Key, (NSUrlCredential)c)))
					.Where(e => Key == null || e.Item1.Realm == RealmOf(Key.Value));

			// The credential kept for a host in the realm.
			public NSUrlCredential Find(CredentialKeyEnum Key, string Host) => Entries(Key).Where(e => e.Space.Host == Host).Select(e => e.Credential).FirstOrDefault();

			/// <summary>
			/// The first user in the realm for any host. Gives "(none)" when there is none.
			/// </summary>
			public string Name(CredentialKeyEnum Key) => Entries(Key).Select(e => e.Credential.User).FirstOrDefault() ?? "(none)";

			public void Clear(CredentialKeyEnum Key)
			{
				// Copied to a list first, so storage is not enumerated while credentials are
				// removed.
				foreach (var entry in Entries(Key).ToList())
					NSUrlCredentialStorage.SharedCredentialStorage.RemoveCredential(entry.Credential, entry.Space);
			}

			/// <summary>
			/// One line per credential, as "realm: user@host:port".
			/// </summary>
			public string RecordedEntries => string.Join("\n", Entries().Select(e => $"{e.Space.Realm}: {e.Credential.User}@{e.Space.Host}:{e.Space.Port}"));
		}

		public class LogFiles
		{
			readonly Func<string> folder;
			readonly string pattern;

			public LogFiles(Func<string> Folder, string Pattern)
			{
				folder = Folder;
				pattern = Pattern;
			}

			/// <summary>
			/// Listed anew on each access. A missing folder gives an empty array, not an exception.
			/// </summary>
			string[] Files => Directory.Exists(folder()) ? Directory.GetFiles(folder(), pattern) : new string[0];

			public bool HasLogs => Files.Length > 0;

			public void DeleteAll()
			{
				// An exception from File.Delete stops the loop and leaves the remaining files.
				foreach (var file in Files)
					File.Delete(file);
			}

			// The log files, with what the logs still hold written first where asked.
			public string[] GetLogFiles(bool FlushFirst, UIViewController Parent)
			{
				if (FlushFirst)
					Application.FlushLogs();
				return Files;
			}

			public void LogException(string Where, Exception Error)
			{
				LogManager.Singleton.Write(LogLevel.Error, Where, Error.ToString());
			}
		}
	}

	// The debug log types, each including those before it.
	public static class LogMessageType
	{
		/// <summary>
		/// Each value adds one bit to the one before (2^n − 1), so a level includes all lower ones.
		/// The segment index equals the bit count.
		/// </summary>
		public enum LogTypesEnum : ulong
		{
			None = 0,
			Error = 1,
			Warning = 3,
			Info = 7,
			Debug = 15
		}
	}

	// Hands files to the mail sheet of the device's share activity.
	public class ActivityEmailController
	{
		public List<NSUrl> Attachments { get; } = new List<NSUrl>();

		public string ExportMessage { get; set; }

		public void ShowEmailActivityView(string BodyTemplate, string Subject)
		{
			// The message text comes first, then one item per attached file.
			var items = new List<NSObject> { new NSString(ExportMessage) };
			items.AddRange(Attachments);
			var activity = new UIActivityViewController(items.ToArray(), null);
			activity.SetValueForKey(new NSString(Subject), new NSString("subject"));
			Global.GetViewController().PresentViewController(activity, true, null);
		}
	}

	// The sign-in and web screens of other versions of the app, which this one has no route to.
	public class WebLoaderViewController : UIViewController
	{
		public enum ColorStyleEnum { Login }

		public string LoginUrl { get; set; }

		public ColorStyleEnum ColorStyle { get; set; }

		public string HelpText { get; set; }
	}

	public class WebViewController : UIViewController
	{
		public string HomeUrl { get; set; }
	}

	public class GatewayLoginViewController : UIViewController
	{
		public enum ColorStyleEnum { Login }

		public string PreferenceSource { get; set; }

		public string LoginPreference { get; set; }

		public ColorStyleEnum ColorStyle { get; set; }
	}
}
