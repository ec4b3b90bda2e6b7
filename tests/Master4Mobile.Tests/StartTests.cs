using Foundation;
using Proxy.Mono.IOS.Master;
using UIKit;
using Xunit;

namespace Master4Mobile.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartShowsTheTabBarWithEveryTabsScreen()
		{
			var tabs = App.Start();

			// Start must install CPPLoggingService as the logging.
			Assert.IsType<ProxyPortLog.Logging.CPPLoggingService>(ProxyPortConfig.LogSettingManager.Instance().Logging);
			Assert.IsType<MainTabBarController>(tabs);
			// Five tabs. The other tests reach them by index 0 to 4.
			Assert.Equal(5, tabs.ViewControllers.Length);
			App.AssertOutletsSet(App.Tab<RecentWebConsoleViewController>(0));
			App.AssertOutletsSet(App.Tab<RecentHostsTableViewController>(1));
			App.AssertOutletsSet(App.Tab<RunningSessionsViewController>(2));
			App.AssertOutletsSet(App.Tab<RecentRecordingsTableViewController>(3));
			App.AssertOutletsSet(App.Tab<ConfigurationViewController>(4));
		}

		/// <summary>
		/// This is the row-to-screen map that OpenSettings in the settings tests relies on.
		/// </summary>
		[Theory]
		[InlineData(0, typeof(GeneralSettingsViewController))]
		[InlineData(1, typeof(CredentialsManagementViewController))]
		[InlineData(2, typeof(DebugConfigurationViewController))]
		public void EachSettingsScreenOpensFromItsCell(int Row, System.Type Screen)
		{
			App.Start();
			var settings = App.Tab<ConfigurationViewController>(4);

			App.Ui(() => settings.RowSelected(settings.TableView, NSIndexPath.FromRowSection(Row, 0)));

			Assert.IsType(Screen, App.Shown);
			App.AssertOutletsSet(App.Shown);
		}

		[Theory]
		[InlineData("RemoteControlScreen")]
		[InlineData("HelpScreen")]
		[InlineData("BusyViewController")]
		[InlineData("ProxyWebViewController")]
		[InlineData("WebConsoleModifyEntryView")]
		public void EveryOtherSceneOpensWithItsOutletsSet(string Identifier)
		{
			var tabs = App.Start();
			var screen = App.Ui(() => UIStoryboard.FromName("Main", null).InstantiateViewController(Identifier));

			// Presented without animation, so App.Shown holds the screen by the next assert.
			App.Ui(() => tabs.PresentViewController(screen, false, null));

			Assert.Same(screen, App.Shown);
			App.AssertOutletsSet(screen);
		}

		[Fact]
		public void ListCellsComeWithTheirOutletsSet()
		{
			App.Start();
			// Each list tab's table must know its cell's reuse identifier.
			foreach (var (tab, cell) in new[] { (0, "RecentWebConsoleTableViewCell"), (1, "RecentHostsTableViewCell"), (2, "RunningSessionsTableViewCell"), (3, "RecentRecordingsTableViewCell") })
				App.AssertOutletsSet(App.Ui(() => App.Tab<UITableViewController>(tab).TableView.DequeueReusableCell(cell)));
		}
	}
}
