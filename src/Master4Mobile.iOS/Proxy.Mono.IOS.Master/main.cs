/*
 * Starts the app. Main routes Console output into the platform Logger and sets up logging. It
 * registers custom web request creators when the runtime supports Mono TLS, then hands control to
 * UIApplication.Main. SetupDiagnostics fills the LogManager singleton through two write-only
 * properties and configures log retention.
 */
using UIKit;
using System;
using System.Net;
using System.Net.Security;
using System.Runtime;
using System.IO;
using Proxy.Utility.Propel;
using Proxy.Utility;
using System.Runtime.InteropServices.ObjectiveC;
using System.Collections;
using System.Collections.Generic;
using CoreFoundation;
using Proxy.Mono.Utility;
using Proxy.Mono.Utility.PrxLog;
using PrxLogConstants = Proxy.Mono.Utility.PrxLog.LogConstants;

namespace Proxy.Mono.IOS.Master
	{
	internal static class Debug
		{
		// Logger for this platform
		public static Logger Log = new Logger ();
		}

	public class Application
		{
		private static IPrxLog iosLog = null;
		private static MobileLog logFile = null;

		// Main entry point. This is the entry point for
		// the application.
		// Argument(s) : string[] args - arguments
		static void Main (string[] args)
			{
			// Every Console write becomes a Debug.Log.Debug call until the writer is disposed
			// after UIApplication.Main and Settings.Shutdown.
			using (var writer = new ActionWriter (msg =>
				{
				Debug.Log.Debug (msg);
				}))
				{
				Console.SetOut (writer);
				ProxyPortLog.Logging.CPPLoggingService.Instance (); //gets constants set up
				ProxyPortLog.Legacy.NotificationMessage.ConstantList = ProxyPortLog.Logging.LoggingConstants.GetLogLineConstants ();

				// 3 % 2 is 1, so Convert.ToBoolean gives true, and the CPP logging service becomes
				// the LogSettingManager's logger. FlushLogs tests the same expression.
				if (Convert.ToBoolean (3 % 2)) //LOGGING type says which version to use
					{
					ProxyPortConfig.LogSettingManager.Instance ().Logging = ProxyPortLog.Logging.CPPLoggingService.Instance ();
					}
				else
					{
					SetupDiagnostics ();
					}                

				var touchRuntimeVers = Settings.GetTouchRuntimeVersion ();
				// After registration, WebRequest.Create for http, https and wf URLs is built by
				// EtchTsHttpWebRequestCreator, and the servername TLS provider is installed.
				if (Settings.SupportsMonoTLS (touchRuntimeVers))
					{
					ServernameTLSProvider.Install ();
					WebRequest.RegisterPrefix ("http", new EtchTsHttpWebRequestCreator ());
					WebRequest.RegisterPrefix ("https", new EtchTsHttpWebRequestCreator ());
					WebRequest.RegisterPrefix ("wf", new EtchTsHttpWebRequestCreator ());
					}

				var s = Settings.Singleton;

				// Settings.Shutdown runs only once UIApplication.Main has returned.
				UIApplication.Main (args);
				Settings.Shutdown ();
				}
			}

		public static void FlushLogs ()
			{
			if (Convert.ToBoolean (3 % 2)) //LOGGING type says which version to use
				{
				ProxyPortConfig.LogSettingManager.Instance ().Logging.Flush ();
				}
			else
				{
				iosLog.Flush ();
				logFile.FlushLogMessages ();
				}
			}

		public static void DeleteLogFiles ()
			{
			// The masks match files whose names contain the log extension followed by a hyphen and
			// end in .log or .log.zip, in LOG_PATH only, not its subfolders.
			string LogMask = "*" + ProxyPortLog.MobileConstants.LOG_EXTENSION + "-*.log";
			string LogZipMask = "*" + ProxyPortLog.MobileConstants.LOG_EXTENSION + "-*.log.zip";
			IEnumerable<string> fileEntries = System.IO.Directory.EnumerateFiles (PrxLogConstants.LOG_PATH, LogMask);
			foreach (string filepath in fileEntries)
				{
				if (File.Exists (filepath))
					File.Delete (filepath);
				}
			IEnumerable<string> zipEntries = System.IO.Directory.EnumerateFiles (PrxLogConstants.LOG_PATH, LogZipMask);
			foreach (string zipepath in zipEntries)
				{
				if (File.Exists (zipepath))
					File.Delete (zipepath);
				}
			}

		private static void SetupDiagnostics ()
			{
			// View all logs in the Xcode debugger output
			iosLog = new NativeLogAdapter ();
			NativeLogger = iosLog;

			// The file log writes into a data folder under the Documents folder, with
			// PathSeparator after each part.
			logFile = new MobileLog (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments) + PrxLogConstants.PathSeparator + "data" + PrxLogConstants.PathSeparator);
			FileLogging = logFile;
			// The number of days to keep logs comes from IniSettings. The primary, extension and
			// zip patterns decide which files this retention applies to.
			LogRetentionPolicy cfg = new LogRetentionPolicy (Convert.ToInt32 (IniSettings.iosLogRetentionDays));
			cfg.AddLogNamePattern (MobileConstants.PRIMARY_LOG_PATTERN);
			cfg.AddLogNamePattern (MobileConstants.EXTENSION_LOG_PATTERN);
			cfg.AddZipFilePattern (MobileConstants.ZIP_LOG_PATTERN);
			MobileLog.ConfigureLogMaintenance (cfg);
			iosLog.Flush ();
			logFile.FlushLogMessages ();
			}

		private static IPrxLog NativeLogger
			{
			set { Proxy.Mono.Utility.PrxLog.Logging.LogManager.Singleton.Logger = value; }
			}

		private static MobileLog FileLogging
			{
			set { Proxy.Mono.Utility.PrxLog.Logging.LogManager.Singleton.FileLogger = value; }
			}
		}
	}
