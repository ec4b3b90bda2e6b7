using System;
using System.Linq;
using System.Net;
using Foundation;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.Mono.IOS.Master;
using ProxyHost;
using UIKit;
using Xunit;

namespace Master4Mobile.Tests
{
	public class HostListTests : IDisposable
	{
		readonly Host first = new Host(IPAddress.Loopback, 0) { Name = "first" };
		readonly Host second = new Host(IPAddress.Loopback, 0) { Name = "second" };
		readonly MainTabBarController tabs;

		public HostListTests()
		{
			first.Start();
			second.Start();
			tabs = (MainTabBarController)App.Start();
			App.Ui(() =>
			{
				// The keys are copied first so entries can be removed while looping; the home
				// folder lasts the whole run, so hosts saved by earlier tests would otherwise show
				// up here.
				foreach (var key in RemoteControlSessionList.RecentHosts.Keys.ToList())
					RemoteControlSessionList.RecentHosts.Remove(key);
			});
		}

		public void Dispose()
		{
			first.Dispose();
			second.Dispose();
		}

		RemoteControlScreen Connect(Host Host, string User)
		{
			var screen = App.Open(Host.Port, Host.Name, User);
			App.Until(() => screen.ConnectState == ConnectState.Connected, "the connection to " + Host.Name);
			return screen;
		}

		static void Close(RemoteControlScreen Screen)
		{
			App.Ui(() => Screen.Disconnect());
			App.Until(() => Screen.NavigationController == null, "the screen to close");
		}

		static string[] Shown(UITableViewController List) => App.Ui(() =>
		{
			// Reloading first makes the rows reflect list changes made since the table last drew.
			List.TableView.ReloadData();
			return List.TableView.VisibleCells.Select(c => string.Join("|", c.Subviews[0].Subviews.OfType<UILabel>().Select(l => l.Text))).ToArray();
		});

		[Fact]
		public void ConnectedHostsAreListedNewestFirstAndKeptForTheNextStart()
		{
			Close(Connect(first, "anna"));
			Close(Connect(second, "ben"));

			var hosts = App.Tab<RecentHostsTableViewController>(1);

			// The second host was connected last, so it comes first.
			Assert.Equal(new[] { $"second|tcp:/127.0.0.1:{second.Port}|tcp|ben", $"first|tcp:/127.0.0.1:{first.Port}|tcp|anna" }, Shown(hosts));
			// A list read anew under "RecentHosts" has the same keys, so the list was stored as
			// the next start would read it.
			Assert.Equal(RemoteControlSessionList.RecentHosts.Keys, new RemoteControlSessionList("RecentHosts").Keys);
		}

		[Fact]
		public void SelectingAHostConnectsAgainAndSwipingDeletesItForGood()
		{
			Close(Connect(first, "anna"));
			var hosts = App.Tab<RecentHostsTableViewController>(1);
			// Loads the rows so that row 0 exists before it is selected.
			Shown(hosts);

			App.Ui(() => hosts.RowSelected(hosts.TableView, NSIndexPath.FromRowSection(0, 0)));
			var screen = Assert.IsType<RemoteControlScreen>(((UINavigationController)tabs.SelectedViewController).TopViewController);
			App.Until(() => screen.ConnectState == ConnectState.Connected, "the new connection");
			Close(screen);

			App.Ui(() => hosts.CommitEditingStyle(hosts.TableView, UITableViewCellEditingStyle.Delete, NSIndexPath.FromRowSection(0, 0)));
			Assert.Empty(Shown(hosts));
			// The swipe also removes the host from the stored list, not only from the table.
			Assert.Empty(new RemoteControlSessionList("RecentHosts").Keys);
		}

		[Fact]
		public void EditTogglesToDoneAndBack()
		{
			var hosts = App.Tab<RecentHostsTableViewController>(1);

			App.Ui(() => hosts.NavigationItem.LeftBarButtonItem.SendClicked());
			Assert.True(hosts.TableView.Editing);
			Assert.Equal("Done", hosts.NavigationItem.LeftBarButtonItem.Title);

			App.Ui(() => hosts.NavigationItem.LeftBarButtonItem.SendClicked());
			Assert.False(hosts.TableView.Editing);
			Assert.Equal("Edit", hosts.NavigationItem.LeftBarButtonItem.Title);
		}

		[Fact]
		public void RunningSessionsListTheOpenSessionAndSelectingItReturnsToIt()
		{
			var screen = Connect(first, "anna");
			// Popping without animation leaves the session running while its screen is off the
			// stack.
			App.Ui(() => screen.NavigationController.PopViewController(false));

			var running = App.Tab<RunningSessionsViewController>(2);
			// The row is looked up by session key, because other tests may have left running
			// sessions listed too.
			int row = App.Ui(() => RemoteControlSessionList.RunningSessions.Keys.ToList().IndexOf(screen.Session.SessionKey));
			Assert.Equal($"first|tcp:/127.0.0.1:{first.Port}|anna", Shown(running)[row]);

			App.Ui(() => running.RowSelected(running.TableView, NSIndexPath.FromRowSection(row, 0)));
			Assert.Same(screen, App.Shown);

			Close(screen);
			Assert.DoesNotContain(screen.Session.SessionKey, RemoteControlSessionList.RunningSessions.Keys);
		}
	}
}
