using System.IO;
using System.Linq;
using Foundation;
using Proxy.Mono.IOS.Master;
using Proxy.Mono.Utility.PrxLog;
using PrxLog_IOS;
using UIKit;
using Xunit;

namespace Master4Mobile.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// Opens the settings tab (index 4) after a fresh start and taps a row of section 0: 0 is
		/// general, 1 credentials, 2 debug.
		/// </summary>
		static UIViewController OpenSettings(int Row)
		{
			App.Start();
			var settings = App.Tab<ConfigurationViewController>(4);
			App.Ui(() => settings.RowSelected(settings.TableView, NSIndexPath.FromRowSection(Row, 0)));
			return App.Shown;
		}

		// The views of a kind in the screen, in the order the storyboard lays them out.
		static T[] Views<T>(UIView View) where T : UIView =>
			View.Subviews.OfType<T>().Concat(View.Subviews.SelectMany(Views<T>)).ToArray();

		[Fact]
		public void GeneralSettingsAreSavedAndShownAgainAfterARestart()
		{
			var general = OpenSettings(0);
			// Single throws unless the general screen has exactly one stepper. The first switch is
			// the one bound to BlankHostScreen.
			var stepper = Views<UIStepper>(general.View).Single();
			var blank = Views<UISwitch>(general.View)[0];
			App.Ui(() =>
			{
				stepper.Value = 5;
				// UIKit sends no event when a value is set in code, so each change is followed by
				// its ValueChanged action.
				stepper.SendActionForControlEvents(UIControlEvent.ValueChanged);
				blank.On = true;
				blank.SendActionForControlEvents(UIControlEvent.ValueChanged);
			});

			// A second start rebuilds the screen, so the values checked below must come from what
			// was saved.
			general = OpenSettings(0);

			Assert.Equal(5, Views<UIStepper>(general.View).Single().Value);
			Assert.Equal("5", Views<UILabel>(general.View).Single().Text);
			Assert.True(Views<UISwitch>(general.View)[0].On);
			Assert.True(GeneralSettings.Instance.BlankHostScreen);

			// the lists keep as many entries as the setting says
			var list = new RemoteControlSessionList("ListSizeSetting");
			// Seven hosts go in on ports 5500 to 5506. With the size set to 5 above, only 5 are
			// kept.
			for (int i = 0; i < 7; i++)
				list.AddExisting(new RemoteControlSessionInfo("tcp", "127.0.0.1", 5500 + i, RemoteControlSessionInfo.ItemTypeEnum.Host, "h", null, null, "h", null));
			Assert.Equal(5, list.Keys.Count());
			// The settings are shared, so they are reset for the tests that run after.
			GeneralSettings.Instance.MaximumListSize = 20;
			GeneralSettings.Instance.BlankHostScreen = false;
		}

		[Fact]
		public void DebugLevelAndTypeAreSavedAndTheTypeAsksForARestart()
		{
			var debug = OpenSettings(2);
			var segments = Views<UISegmentedControl>(debug.View);
			App.Ui(() =>
			{
				// The level's segments follow the DebugLevel values. The type's segment 2 is
				// stored as LogTypesEnum.Warning.
				segments[0].SelectedSegment = (int)DebugLevel.Debug;
				segments[0].SendActionForControlEvents(UIControlEvent.ValueChanged);
				segments[1].SelectedSegment = 2;
				segments[1].SendActionForControlEvents(UIControlEvent.ValueChanged);
			});

			Assert.Equal(DebugLevel.Debug, DebugLogger.Instance.DebugLevel);
			Assert.Equal((ulong)LogMessageType.LogTypesEnum.Warning, Global.PreferenceOptions.DebugLevel);
			App.Alert("must be restarted");
		}

		[Fact]
		public void TurningLoggingOnOffersToDeleteTheOldLogs()
		{
			// Logging starts off, so the switch below turns it on and the offer to delete logs
			// appears.
			Global.PreferenceOptions.DebugEnabled = false;
			var log = Path.Combine(LogConstants.LOG_PATH, "Master4Mobile" + ProxyPortLog.MobileConstants.LOG_EXTENSION + "-20261212.log");
			File.WriteAllText(log, "old");
			var debug = OpenSettings(2);

			App.Ui(() =>
			{
				var enable = Views<UISwitch>(debug.View)[0];
				enable.On = true;
				enable.SendActionForControlEvents(UIControlEvent.ValueChanged);
			});
			App.Tap(App.Alert("delete existing logs"), "Yes");

			Assert.False(File.Exists(log));
			Assert.True(Global.PreferenceOptions.DebugEnabled);
			App.Alert("must be restarted");
		}

		[Fact]
		public void DeletingTheLogsAsksFirstThenRemovesThemAndShowsTheSize()
		{
			// The folder is emptied so the size shown is this one file's: 2048 bytes shows as "2
			// KB", and an empty folder shows as "0 B".
			foreach (var file in Directory.GetFiles(LogConstants.LOG_PATH))
				File.Delete(file);
			var log = Path.Combine(LogConstants.LOG_PATH, "Master4Mobile" + ProxyPortLog.MobileConstants.LOG_EXTENSION + "-20261210.log");
			File.WriteAllText(log, new string('x', 2048));
			var debug = OpenSettings(2);
			var size = Views<UITextField>(debug.View).Single();
			Assert.Equal("2 KB", size.Text);

			App.Ui(() => Views<UIButton>(debug.View).First(b => b.CurrentTitle == "Delete Logs").SendActionForControlEvents(UIControlEvent.TouchUpInside));
			App.Tap(App.Alert("delete all the log files"), "Yes");

			Assert.False(File.Exists(log));
			Assert.Equal("0 B", size.Text);
		}

		[Fact]
		public void TheAppsConstantsAreNamedInALogLinesFormatOrItsMessage()
		{
			App.Start();
			var logging = ProxyPortConfig.LogSettingManager.Instance().Logging;

			// "{AppName}" must be replaced both in a format with arguments and in a plain message.
			// Flush writes both out before the day's file is read.
			logging.WriteInfo("Test", 1, "{AppName} {0}", "started");
			new Logger("Test").Debug("{AppName} runs");
			logging.Flush();

			var text = File.ReadAllText(Path.Combine(LogConstants.LOG_PATH, "Master4Mobile" + ProxyPortLog.MobileConstants.LOG_EXTENSION + "-" + System.DateTime.Now.ToString("yyyyMMdd") + ".log"));
			Assert.Contains("Master4Mobile started", text);
			Assert.Contains("Master4Mobile runs", text);
		}

		[Fact]
		public void SharingTheLogsHandsTheLogFilesToTheMailSheet()
		{
			var name = "Master4Mobile" + ProxyPortLog.MobileConstants.LOG_EXTENSION + "-20261211.log";
			File.WriteAllText(Path.Combine(LogConstants.LOG_PATH, name), "a line");
			var debug = OpenSettings(2);

			App.Ui(() => Views<UIButton>(debug.View).First(b => b.CurrentTitle == "Share Logs").SendActionForControlEvents(UIControlEvent.TouchUpInside));

			var sheet = Assert.IsType<UIActivityViewController>(App.Shown);
			var log = Path.Combine(NSUserDefaults.HomeFolder, "Documents", "ProxyDiagnosticLogs", name);
			// Activity items are compared as URL strings.
			Assert.Contains(sheet.ActivityItems, i => i.ToString() == NSUrl.FromFilename(log).ToString());
		}

		[Fact]
		public void CredentialsAreListedAndClearedOneRealmAtATime()
		{
			var storage = NSUrlCredentialStorage.SharedCredentialStorage;
			// Both realms are cleared so only the two credentials stored here are listed, with
			// Gateway first.
			Global.Credentials.Clear(Global.CredentialKeyEnum.Gateway);
			Global.Credentials.Clear(Global.CredentialKeyEnum.WebConsole);
			storage.SetCredential(new NSUrlCredential("anna", "a", NSUrlCredentialPersistence.Permanent), new NSUrlProtectionSpace("127.0.0.1", 5500, "tcp", "Gateway", "Plain"));
			storage.SetCredential(new NSUrlCredential("ben", "b", NSUrlCredentialPersistence.Permanent), new NSUrlProtectionSpace("127.0.0.1", 8080, "http", "WebConsole", "Basic"));

			var credentials = OpenSettings(1);
			var labels = Views<UILabel>(credentials.View);
			Assert.Contains("anna", labels[0].Text);
			Assert.Contains("ben", labels[1].Text);
			Assert.Contains("anna@127.0.0.1:5500", Views<UITextView>(credentials.View).Single().Text);

			// The first button clears the Gateway realm only. The same labels are checked again
			// afterwards.
			App.Ui(() => Views<UIButton>(credentials.View)[0].SendActionForControlEvents(UIControlEvent.TouchUpInside));

			Assert.DoesNotContain("anna", labels[0].Text);
			Assert.Contains("ben", labels[1].Text);
			Assert.Null(storage.GetCredentials(new NSUrlProtectionSpace("127.0.0.1", 5500, "tcp", "Gateway", "Plain")));
		}

		[Fact]
		public void AboutShowsTheVersion()
		{
			App.Start();
			var about = App.Tab<ConfigurationViewController>(4);

			Assert.StartsWith("Version 4.0", Views<UILabel>(about.View).Single().Text);
		}
	}
}
