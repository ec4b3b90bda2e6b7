using System;
using System.Linq;
using System.Net;
using Foundation;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.Mono.IOS.Master;
using Proxy.Mono.IOS.WebViewControl;
using ProxyHost;
using UIKit;
using WebKit;
using Xunit;

namespace Master4Mobile.Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own Host on a port the
	/// system picks, and it is disposed afterwards.
	/// </summary>
	public class WebConsoleTests : IDisposable
	{
		readonly Host host = new Host(IPAddress.Loopback, 0) { Username = "admin", Password = "pw" };
		readonly UITabBarController tabs;
		readonly RecentWebConsoleViewController list;

		public WebConsoleTests()
		{
			host.Start();
			host.StartWebConsole();
			tabs = App.Start();
			// Tests start with no stored credentials and an empty saved console list, so the
			// console opened is the only row.
			Global.Credentials.Clear(Global.CredentialKeyEnum.WebConsole);
			Global.Credentials.Clear(Global.CredentialKeyEnum.Gateway);
			list = App.Tab<RecentWebConsoleViewController>(0);
			App.Ui(() =>
			{
				var consoles = new WebConsoleList();
				while (consoles.Count > 0)
					consoles.Remove(0);
				consoles.Save();
			});
		}

		public void Dispose() => host.Dispose();

		/// <summary>
		/// Stored in the WebConsole realm with port 0, while the console's port is chosen at start.
		/// </summary>
		static void StoreCredentials(string User, string Password) =>
			NSUrlCredentialStorage.SharedCredentialStorage.SetCredential(new NSUrlCredential(User, Password, NSUrlCredentialPersistence.Permanent),
				new NSUrlProtectionSpace("127.0.0.1", 0, "http", "WebConsole", "Basic"));

		// The console's link opened on the device, the list shown again, and its row tapped.
		ProxyWebViewController OpenConsole(int Port)
		{
			App.Ui(() => UIApplication.SharedApplication.OpenUrl(new NSUrl($"cc4i://http://127.0.0.1:{Port}/")));
			App.Tab<RecentHostsTableViewController>(1);
			App.Tab<RecentWebConsoleViewController>(0);
			// Subviews[0].Subviews[1] is the row's URL label, so the cell's layout must keep it
			// there.
			Assert.Equal($"http://127.0.0.1:{Port}/", App.Ui(() => ((UILabel)list.TableView.VisibleCells.Single().Subviews[0].Subviews[1]).Text));
			App.Ui(() => list.RowSelected(list.TableView, NSIndexPath.FromRowSection(0, 0)));
			// The page opens asynchronously, so this waits for it.
			App.Until(() => App.Ui(() => list.NavigationController.TopViewController) is ProxyWebViewController, "the web console's page");
			return (ProxyWebViewController)App.Ui(() => list.NavigationController.TopViewController);
		}

		static UIBarButtonItem CloseButton(ProxyWebViewController Controller) => Controller.View.Subviews.OfType<UINavigationBar>().Single().TopItem.LeftBarButtonItem;

		static WKWebView WebView(ProxyWebViewController Controller) => App.Ui(() => Controller.View.Subviews.OfType<WKWebView>().Single());

		[Fact]
		public void AConsoleOpensItsPageWithTheStoredCredentialsAndItsHostLinkOpensASession()
		{
			StoreCredentials("admin", "pw");
			var web = OpenConsole(host.WebConsolePort);

			// The console is plain http, so an alert about missing transport security comes before
			// the page and must be dismissed with Ok.
			App.Tap(App.Alert("without any kind of the transport layer security"), "Ok");
			Assert.Equal("Proxy Web Console", WebView(web).Title);
			Assert.Equal("127.0.0.1", App.Ui(() => web.View.Subviews.OfType<UILabel>().Single().Text));

			App.Ui(() => WebView(web).FollowLink(new NSUrl($"m4m://open?gateway=127.0.0.1&protocol=tcp&port={host.Port}&host={host.Name}")));
			var screen = App.Ui(() => ((UINavigationController)tabs.SelectedViewController).TopViewController as RemoteControlScreen);
			Assert.NotNull(screen);
			// A logon prompt counts as reaching the host, just as a connected session does.
			App.Until(() => LogonPromptShown() || screen.ConnectState == ConnectState.Connected, "the session to the console's host");
		}

		static bool LogonPromptShown() => App.Ui(() => UIApplication.SharedApplication.KeyWindow.Subviews.OfType<Proxy.Mono.IOS.CommonControls.ProxyAlertView>().Any());

		[Fact]
		public void WithoutCredentialsTheConsoleSaysSoAndCloses()
		{
			OpenConsole(host.WebConsolePort);

			App.Tap(App.Alert("No username or password"), "OK");
			App.Until(() => App.Ui(() => list.NavigationController.TopViewController) == list, "the list back");
		}

		[Fact]
		public void AnUnreachableConsoleShowsTheLoadError()
		{
			// Binding to port 0 and then stopping gives a port with nothing listening on it.
			var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();

			OpenConsole(port);

			App.Alert("There was a problem viewing");
		}

		[Fact]
		public void RefreshReloadsAndCloseGoesBackToTheList()
		{
			StoreCredentials("admin", "pw");
			var web = OpenConsole(host.WebConsolePort);
			App.Tap(App.Alert("transport layer security"), "Ok");

			// A reload raises the security alert again.
			App.Ui(() => web.View.Subviews.OfType<UIToolbar>().Single().Items.First(i => i.Title == "Refresh").SendClicked());
			Assert.True(App.Ui(() => WebView(web).IsLoading));
			App.Tap(App.Alert("transport layer security"), "Ok");

			App.Ui(() => CloseButton(web).SendClicked());
			Assert.Same(list, App.Shown);
			Assert.False(App.Ui(() => list.NavigationController.NavigationBarHidden));
		}

		[Fact]
		public void SwipingAConsoleDeletesItForGood()
		{
			App.Ui(() => UIApplication.SharedApplication.OpenUrl(new NSUrl($"cc4i://http://127.0.0.1:{host.WebConsolePort}/")));
			App.Tab<RecentHostsTableViewController>(1);
			App.Tab<RecentWebConsoleViewController>(0);

			App.Ui(() => list.CommitEditingStyle(list.TableView, UITableViewCellEditingStyle.Delete, NSIndexPath.FromRowSection(0, 0)));

			Assert.Empty(App.Ui(() => list.TableView.VisibleCells));
			// A new WebConsoleList reads the saved list, so the delete must already have been
			// saved.
			Assert.Equal(0, new WebConsoleList().Count);
		}

		/// <summary>
		/// Each link has one missing or bad part. 99999 is above the highest TCP port, 65535.
		/// </summary>
		[Theory]
		[InlineData("m4m://open?protocol=tcp&port=5500&host=h", "no gateway address")]
		[InlineData("m4m://open?gateway=127.0.0.1&port=5500&host=h", "no gateway protocol")]
		[InlineData("m4m://open?gateway=127.0.0.1&protocol=tcp&port=5500", "no host or session")]
		[InlineData("m4m://open?gateway=127.0.0.1&protocol=tcp&port=99999&host=h", "invalid port")]
		[InlineData("m4m://open?gateway=127.0.0.1&protocol=udp&port=5500&host=h", "UDP protocol is not supported")]
		[InlineData("m4m://open?gateway=127.0.0.1&protocol=ipx&port=5500&host=h", "protocol ipx is not supported")]
		public void AnInvalidHostLinkOnAConsolePageSaysWhatIsWrongOverThePage(string Link, string Message)
		{
			StoreCredentials("admin", "pw");
			var web = OpenConsole(host.WebConsolePort);
			App.Tap(App.Alert("transport layer security"), "Ok");

			App.Ui(() => WebView(web).FollowLink(new NSUrl(Link)));

			var alert = App.Alert(Message);
			// The alert must be presented by the page's controller, so it shows over the page.
			Assert.Same(web, App.Ui(() => alert.PresentingViewController));
		}
	}
}
