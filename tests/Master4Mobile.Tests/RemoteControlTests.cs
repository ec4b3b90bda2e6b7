using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using CoreGraphics;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.Mono.IOS.CommonControls;
using Proxy.Mono.IOS.Master;
using ProxyHost;
using UIKit;
using Xunit;

namespace Master4Mobile.Tests
{
	public class RemoteControlTests : IDisposable
	{
		readonly Host host = new Host(IPAddress.Loopback, 0);
		readonly MainTabBarController tabs;

		public RemoteControlTests()
		{
			host.Start();
			tabs = (MainTabBarController)App.Start();
		}

		public void Dispose() => host.Dispose();

		RemoteControlScreen Open(string Password = null, int? Port = null)
		{
			// Port lets a test aim at a port no host listens on.
			return App.Open(Port ?? host.Port, host.Name, Password: Password);
		}

		static ProxyAlertView LogonPrompt() =>
			App.Ui(() => UIApplication.SharedApplication.KeyWindow.Subviews.OfType<ProxyAlertView>().LastOrDefault());

		static void TapPrompt(string Button) =>
			App.Ui(() => LogonPrompt().Subviews.SelectMany(v => v.Subviews).OfType<UIButton>().First(b => b.CurrentTitle == Button).SendActionForControlEvents(UIControlEvent.TouchUpInside));

		// The pixels of a rectangle equal the host's framebuffer's (within a JPEG's tolerance).
		bool ShowsHostScreen(CGBitmapContext Context, SSP2007Protocol.RECT Rect, int Tolerance = 0)
		{
			// False while the context has another width, such as before the first frame or in text
			// mode.
			if (Context == null || Context.Width != host.Width)
				return false;
			var pixels = new byte[host.Width * host.Height * 4];
			Marshal.Copy(Context.Data, pixels, 0, pixels.Length);
			// x runs over bytes, left * 4 to right * 4, so all four channels of each pixel are
			// compared with the framebuffer of the same layout. RECT(40, 30, 120, 90) covers bytes
			// 160 to 479 of rows 30 to 89.
			for (int y = Rect.top; y < Rect.bottom; y++)
				for (int x = Rect.left * 4; x < Rect.right * 4; x++)
					if (Math.Abs(pixels[y * host.Width * 4 + x] - host.Framebuffer[y * host.Width * 4 + x]) > Tolerance)
						return false;
			return true;
		}

		[Fact]
		public void AnOpenedSessionShowsTheHostsScreenAndPointer()
		{
			var screen = Open();

			App.Until(() => screen.ConnectState == ConnectState.Connected, "the connection");
			App.Until(() => ShowsHostScreen(screen.Display.OffscreenContext, new SSP2007Protocol.RECT(0, 0, host.Width, host.Height)), "the host's screen");
			Assert.Same(screen, App.Ui(() => ((UINavigationController)tabs.SelectedViewController).TopViewController));
			Assert.Equal(host.Name, screen.Title);
			Assert.Equal(host.Version, screen.HostVersion);

			host.Jpeg = true;
			host.Paint(new SSP2007Protocol.RECT(40, 30, 120, 90), 200, 30, 60);
			// JPEG is lossy, so each byte may differ by up to 8.
			App.Until(() => ShowsHostScreen(screen.Display.OffscreenContext, new SSP2007Protocol.RECT(40, 30, 120, 90), 8), "the JPEG update");

			host.MovePointer(150, 100);
			App.Until(() => screen.Display.CurrentPointerPosition.X == 150 && screen.Display.CurrentPointerPosition.Y == 100, "the pointer's move");
			// The device's screen is then checked apart from rows 100 to 115, under the arrow at
			// (150, 100), where (152, 110) must be opaque black.
			Assert.Equal(150, App.Ui(() => ((RCLayer)screen.View.Subviews.OfType<RemoteControlView>().Single().RCLayer).CurrentPointerPosition.X));

			// The device's screen: what RCLayer drew, the host's pixels and the pointer's arrow over them
			App.Until(() => Shown(screen) is var shown && ShowsHostScreen(shown, new SSP2007Protocol.RECT(0, 0, host.Width, 100), 8)
				&& ShowsHostScreen(shown, new SSP2007Protocol.RECT(0, 116, host.Width, host.Height), 8) && App.Pixel(shown, 152, 110) == 0xFF000000, "the device's screen");
		}

		// The device's screen: what RCLayer drew.
		static CGBitmapContext Shown(RemoteControlScreen Screen) => App.Ui(() => App.Pixels(Screen.View.Subviews.OfType<RemoteControlView>().Single().RCLayer.Contents));

		[Fact]
		public void TheClipRegionAndTheTextModeAreDrawn()
		{
			var screen = Open();
			App.Until(() => ShowsHostScreen(screen.Display.OffscreenContext, new SSP2007Protocol.RECT(0, 0, host.Width, host.Height)), "the host's screen");

			host.SendClipRegion(new SSP2007Protocol.RECT(0, 0, host.Width, host.Height), new SSP2007Protocol.RECT(100, 100, 200, 150));
			// (50, 50) must be opaque black, (150, 125) fully transparent and (99, 125) opaque
			// grey.
			App.Until(() => Pixel(screen, 50, 50) == 0xFF000000 && Pixel(screen, 150, 125) == 0 && Pixel(screen, 99, 125) == 0xFF808080, "the clip region");

			host.SendTextScreen(2, 2, "ab", new byte[] { 1, 2, 4, 14 });
			// Text mode resizes the context, so its size is read only after the width has left the
			// host's.
			App.Until(() => screen.Display.OffscreenContext.Width != host.Width, "the text mode");
			int w = (int)screen.Display.OffscreenContext.Width, h = (int)screen.Display.OffscreenContext.Height;
			// Samples the middle of each cell of the 2 by 2 text screen.
			App.Until(() => Pixel(screen, w / 4, h / 4) == 0xFF0000AA && Pixel(screen, w * 3 / 4, h / 4) == 0xFF00AA00
				&& Pixel(screen, w / 4, h * 3 / 4) == 0xFFAA0000 && Pixel(screen, w * 3 / 4, h * 3 / 4) == 0xFFFFFF55, "the text screen's colours");
		}

		// ARGB of a pixel of the offscreen context.
		static uint Pixel(RemoteControlScreen Screen, int X, int Y) => App.Pixel(Screen.Display.OffscreenContext, X, Y);

		[Fact]
		public void AnUntrustedCertificateIsWarnedAbout()
		{
			host.UntrustedCertificate = true;
			Open();

			var warning = App.Alert("is not trusted");
			Assert.Equal("Certificate", warning.Title);
			// The buttons come in this order.
			Assert.Equal(new[] { "OK", "Disconnect" }, warning.Actions.Select(a => a.Title));
		}

		[Fact]
		public void AWrongPasswordBringsTheLogOnPrompt()
		{
			host.Username = "admin";
			host.Password = "right";
			var screen = Open("wrong");

			App.Until(() => LogonPrompt() != null, "the log-on prompt");

			// Its parts stand one under another in its box, in the middle of the screen, and stay so when the device turns
			var layout = PromptLayout();
			App.TurnDevice(UIDeviceOrientation.Portrait);
			// Turning the device must not change the box or any of its parts.
			Assert.Equal(layout, PromptLayout());

			App.Ui(() => LogonPrompt().Password = "right");
			TapPrompt("Log On");

			App.Until(() => screen.ConnectState == ConnectState.Connected, "the connection");
		}

		// A layout pass of the log-on prompt: its box and its parts' frames, in rows one under another (title, message,
		// user name, password, the switch with its label, the buttons) that leave the same margin above and below.
		static CGRect[] PromptLayout()
		{
			var box = App.Ui(() => { LogonPrompt().LayoutIfNeeded(); return LogonPrompt().Subviews.Single(); });
			var parts = App.Ui(() => box.Subviews.Select(v => v.Frame).Where(f => f.Height > 0).ToArray());
			var rows = parts.GroupBy(f => f.Top).OrderBy(r => r.Key).ToArray();
			// Seven rows: title, message, user name, password, the switch with its label, and the
			// buttons.
			Assert.Equal(7, rows.Length);
			for (int i = 1; i < rows.Length; i++)
				Assert.True(rows[i].Key >= rows[i - 1].Max(f => f.Bottom), $"row {i} overlaps the one above");
			// The margin above the first row equals the margin below the last one.
			Assert.Equal(parts.Min(f => f.Top), box.Frame.Height - parts.Max(f => f.Bottom));
			Assert.Equal(App.Ui(() => new CGPoint(UIScreen.MainScreen.Bounds.Width / 2, UIScreen.MainScreen.Bounds.Height / 2)), box.Center);
			return parts.Prepend(box.Frame).ToArray();
		}

		[Fact]
		public void RememberedCredentialsLogOnByThemselvesNextTime()
		{
			// Cleared because the home folder is shared by the run, so an earlier test may have
			// saved a log-on that would skip the prompt.
			Global.Credentials.Clear(Global.CredentialKeyEnum.Gateway);
			host.Username = "admin";
			host.Password = "right";
			var screen = Open();
			App.Until(() => LogonPrompt() != null, "the log-on prompt");
			App.Ui(() =>
			{
				LogonPrompt().Password = "right";
				// Turning the switch on makes the log-on be remembered.
				LogonPrompt().Subviews.SelectMany(v => v.Subviews).OfType<UISwitch>().Single().On = true;
			});
			TapPrompt("Log On");
			App.Until(() => screen.ConnectState == ConnectState.Connected, "the connection");
			App.Ui(() => screen.Disconnect());
			App.Until(() => screen.NavigationController == null, "the screen to close");

			var again = Open();

			App.Until(() => again.ConnectState == ConnectState.Connected, "the automatic log-on");
			Assert.Contains("admin", Global.Credentials.Name(Global.CredentialKeyEnum.Gateway));
		}

		[Fact]
		public void ACanceledLogOnShowsTheErrorAndClosesTheScreen()
		{
			host.Password = "right";
			var screen = Open("wrong");
			App.Until(() => LogonPrompt() != null, "the log-on prompt");

			TapPrompt("Cancel");
			App.Tap(App.Alert("canceled"), "OK");

			App.Until(() => screen.NavigationController == null, "the screen to close");
		}

		[Fact]
		public void AnUnreachableHostShowsTheConnectError()
		{
			// Takes a free port and releases it, so the connection finds nothing listening there
			// and is refused.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();

			Open(Port: port);

			App.Alert("refused");
		}

		[Fact]
		public void TheHostsMessageAndTrialLicenceAreShown()
		{
			host.Message = "Maintenance at noon";
			// Ten days ahead the licence is still valid; only the notice is shown.
			host.TrialExpires = DateTime.Now.AddDays(10);
			var screen = Open();

			// The host's message comes first and must be dismissed before the licence notice
			// appears.
			App.Tap(App.Alert("Maintenance at noon"), "OK");
			App.Alert("trial licence");
			Assert.Equal(ConnectState.Connected, screen.ConnectState);
		}

		[Fact]
		public void AnExpiredTrialEndsTheSession()
		{
			// A date one day past makes the trial expired.
			host.TrialExpires = DateTime.Now.AddDays(-1);
			var screen = Open();

			App.Tap(App.Alert("expired"), "OK");

			App.Until(() => screen.ConnectState == ConnectState.Disconnected && screen.NavigationController == null, "the session to end");
		}

		[Fact]
		public void TheHostEndingTheSessionShowsWhyOnTheTabShownAndClosesTheScreen()
		{
			var screen = Open();
			App.Until(() => screen.ConnectState == ConnectState.Connected, "the connection");
			// Shows another tab first, so the reason must appear on whichever tab is shown.
			App.Tab<RecentWebConsoleViewController>(0);

			host.DisconnectAll("The host is shutting down.");
			App.Tap(App.Alert("shutting down"), "OK");

			App.Until(() => screen.NavigationController == null, "the screen to close");
		}

		[Fact]
		public void DisconnectClosesTheScreen()
		{
			var screen = Open();
			App.Until(() => screen.ConnectState == ConnectState.Connected, "the connection");

			App.Ui(() => screen.Disconnect());

			App.Until(() => screen.NavigationController == null, "the screen to close");
			Assert.IsType<RecentHostsTableViewController>(App.Shown);
		}
	}
}
