using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using CoreGraphics;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.Mono.IOS.Master;
using ProxyHost;
using UIKit;
using Xunit;

namespace Master4Mobile.Tests
{
	public class InputTests : IDisposable
	{
		readonly Host host = new Host(IPAddress.Loopback, 0);
		readonly RemoteControlScreen screen;
		readonly RemoteControlView view;

		public InputTests()
		{
			host.Start();
			App.Start();
			screen = App.Open(host.Port, host.Name);
			// Also waits for the host's width, because Pixel indexes rows with host.Width and
			// reads nothing right before the first frame.
			App.Until(() => screen.ConnectState == ConnectState.Connected && screen.Display.Width == host.Width, "the host's screen");
			view = App.Ui(() => screen.View.Subviews.OfType<RemoteControlView>().Single());
		}

		public void Dispose() => host.Dispose();

		(byte R, byte G, byte B) Pixel(int X, int Y)
		{
			var pixels = new byte[4];
			// Four bytes per pixel in rows of host.Width pixels: (100, 80) starts at byte (80 *
			// Width + 100) * 4. Blue is stored first, so bytes 2, 1, 0 give R, G, B.
			Marshal.Copy(screen.Display.OffscreenContext.Data + (Y * host.Width + X) * 4, pixels, 0, 4);
			return (pixels[2], pixels[1], pixels[0]);
		}

		void Deliver<T>(Func<T, bool> Which, double X, double Y, UIGestureRecognizerState State) where T : UIGestureRecognizer =>
			App.Ui(() => view.GestureRecognizers.OfType<T>().First(Which).Deliver(new CGPoint(X, Y), State));

		UIBarButtonItem Button(string Title) => App.Ui(() => ((UIToolbar)screen.View.Subviews.First(v => v is UIToolbar)).Items.FirstOrDefault(i => i.Title == Title));

		void Click(string Title) => App.Ui(() => Button(Title).SendClicked());

		[Fact]
		public void TapsClickWithOneTwoOrThreeFingersWhereTheFingerIsInTouchscreenMode()
		{
			Click("Touchscreen");

			Deliver<UITapGestureRecognizer>(g => g.NumberOfTouchesRequired == 1, 100, 80, UIGestureRecognizerState.Ended);
			Deliver<UITapGestureRecognizer>(g => g.NumberOfTouchesRequired == 2, 120, 80, UIGestureRecognizerState.Ended);
			Deliver<UITapGestureRecognizer>(g => g.NumberOfTouchesRequired == 3, 140, 80, UIGestureRecognizerState.Ended);

			// Each finger count leaves its own colour at the tap point: one finger red, two blue,
			// three green.
			App.Until(() => Pixel(100, 80) == (255, 0, 0) && Pixel(120, 80) == (0, 0, 255) && Pixel(140, 80) == (0, 255, 0), "the clicks' marks");
			var indicator = App.Ui(() => view.Subviews.OfType<TouchIndicatorView>().Single());
			// The touch indicator is drawn opaque white at the last tap, (140, 80).
			Assert.Equal(0xFFFFFFFF, App.Pixel(App.Ui(() => App.Pixels(indicator.Layer.Contents)), 140, 80));
			// After switching to touchscreen, the button offers the other mode.
			Assert.Equal("Trackpad", Button("Trackpad").Title);
		}

		[Fact]
		public void ALongPressIsARightClickWhereTheFingerIs()
		{
			// Both long presses are UILongPressGestureRecognizer, so they are told apart by
			// MinimumPressDuration: the short one is the right click, the one of 3 seconds or more
			// the drag.
			Deliver<UILongPressGestureRecognizer>(g => g.MinimumPressDuration < 1, 200, 50, UIGestureRecognizerState.Began);

			App.Until(() => Pixel(200, 50) == (0, 0, 255), "the right click's mark");
		}

		[Fact]
		public void ClickAndDragLeavesATrailToWhereItEnds()
		{
			Click("Touchscreen");
			var drag = (Func<UILongPressGestureRecognizer, bool>)(g => g.MinimumPressDuration >= 3);

			Deliver(drag, 50, 150, UIGestureRecognizerState.Began);
			Deliver(drag, 60, 150, UIGestureRecognizerState.Changed);
			Deliver(drag, 70, 150, UIGestureRecognizerState.Ended);

			// The start and middle of the drag are marked red while the end is only where the
			// pointer rests.
			App.Until(() => Pixel(50, 150) == (255, 0, 0) && Pixel(60, 150) == (255, 0, 0) && host.Pointer == (70, 150), "the drag");
		}

		[Fact]
		public void APanMovesThePointerOnTheHostInTrackpadMode()
		{
			Deliver<UIPanGestureRecognizer>(g => true, 300, 300, UIGestureRecognizerState.Began);
			Deliver<UIPanGestureRecognizer>(g => true, 340, 330, UIGestureRecognizerState.Changed);

			// In trackpad mode the pan moves the pointer by its own travel, not to the finger, so
			// it ends at (50, 40) rather than (340, 330).
			App.Until(() => host.Pointer == (50, 40), "the pointer's move");
			// Waits for the host to report the new position back to the display.
			App.Until(() => screen.Display.CurrentPointerPosition.Equals(new CGPoint(50, 40)), "the host's pointer back");
			// the pointer moves, the host's screen stays where it is
			Assert.Equal(App.Ui(() => view.ContentView.Bounds), App.Ui(() => view.RCLayer.Frame));
		}

		[Fact]
		public void TheOnScreenKeyboardTypesOnTheHostWithShiftStickyOrLockedAfterTheDeviceTurns()
		{
			Click("Keyboard");
			var keyboard = App.Ui(() => screen.View.Subviews.OfType<DataDrivenKeyboardView>().Single());
			Assert.False(keyboard.Hidden);
			void Keys(params string[] Titles)
			{
				foreach (var title in Titles)
					App.Ui(() => keyboard.Subviews.OfType<KeyButton>().First(k => k.CurrentTitle == title).SendActionForControlEvents(UIControlEvent.TouchUpInside));
			}

			// Shift once: sticky for the next key only; twice: locked until a third tap
			Keys("Shift", "H", "I", "Shift", "O", "K");
			App.Until(() => host.Typed == "HiOk", "the typed text");

			var keys = App.Ui(() => keyboard.Subviews.OfType<KeyButton>().Count());
			// Turning the device rebuilds the layout; it must keep the same keys and a single
			// segmented control.
			App.TurnDevice(UIDeviceOrientation.Portrait);
			Assert.Equal(keys, App.Ui(() => keyboard.Subviews.OfType<KeyButton>().Count()));
			Assert.Single(App.Ui(() => keyboard.Subviews.OfType<UISegmentedControl>()));

			// "Shift W E" gives "We", "Shift Shift O K" gives "OK" while locked, and the third
			// Shift unlocks it before "go 42".
			Keys("Space", "Shift", "W", "E", "Space", "Shift", "Shift", "O", "K", "Shift", "Space", "G", "O", "Space", "4", "2");
			App.Until(() => host.Typed == "HiOk We OK go 42", "the typed text");

			// a saved selection of two keys of one row selects both
			App.Ui(() => keyboard.ApplySelectedKeys(new System.Collections.Generic.List<KeyInfo> { new KeyInfo { Row = 4, Column = 0 }, new KeyInfo { Row = 4, Column = 1 } }));
			Assert.Equal(new[] { 17, 18 }, App.Ui(() => keyboard.GetSelectedKeys().Select(k => k.WinKeyCode)));
			App.Ui(() => keyboard.Subviews.OfType<DismissButton>().Single().SendActionForControlEvents(UIControlEvent.TouchUpInside));
			Assert.True(keyboard.Hidden);
		}

		[Fact]
		public void AKeyOfAToggleGroupTurnsTheGroupsOtherKeyOffAndALayoutWithoutContextSegmentsTurnsWithTheDevice()
		{
			// A keyboard built on its own from the "GroupKeyboard" layout, without a session or
			// screen.
			var keyboard = App.Ui(() => new DataDrivenKeyboardView("GroupKeyboard", new Proxy.NetClient.KeyboardSender(new OutboundManager()), UIInterfaceOrientation.LandscapeLeft));
			KeyButton Key(string Title) => App.Ui(() => keyboard.Subviews.OfType<KeyButton>().First(k => k.CurrentTitle == Title));

			App.Ui(() => Key("B").SendActionForControlEvents(UIControlEvent.TouchUpInside));
			App.Ui(() => Key("A").SendActionForControlEvents(UIControlEvent.TouchUpInside));
			// B was pressed first, so pressing A turns A on and B off.
			Assert.Equal((1, 0), (Key("A").ToggleState, Key("B").ToggleState));

			App.TurnDevice(UIDeviceOrientation.Portrait);
			// The layout keeps its two keys after the turn.
			Assert.Equal(2, App.Ui(() => keyboard.Subviews.OfType<KeyButton>().Count()));
		}

		[Fact]
		public void HardwareKeyboardModifiersReachTheHost()
		{
			App.Ui(() => view.PressesBegan(new Foundation.NSSet<UIPress>(), new UIPressesEvent { ModifierFlags = UIKeyModifierFlags.Shift | UIKeyModifierFlags.Control }));
			App.Until(() => host.ModifierKeys == 3, "Shift and Ctrl held");

			// An event without modifier flags ends the press, so both keys come up on the host.
			App.Ui(() => view.PressesEnded(new Foundation.NSSet<UIPress>(), new UIPressesEvent()));
			App.Until(() => host.ModifierKeys == 0, "the modifiers released");
		}

		[Fact]
		public void TheAppGoingToTheBackgroundAndBackReachesTheOpenScreen()
		{
			// Both transitions run in one UI call, so the view's redraw flag is read right after
			// the return to the foreground.
			Assert.True(App.Ui(() =>
			{
				UIApplication.SharedApplication.EnterBackground();
				UIApplication.SharedApplication.EnterForeground();
				return view.NeedsDisplay;
			}));
			Assert.Equal(ConnectState.Connected, screen.ConnectState);
		}

		[Fact]
		public void EachToolbarToggleChangesTheHostAndShowsItsAnswer()
		{
			// The general settings manage visual effects from the start
			App.Until(() => host.Features[(int)Feature.VisualEffects] && Button("Restore Effects") != null, "the managed visual effects");

			Click("Blank Screen");
			Click("Suppress Input");
			Click("Restore Effects");

			// Each click flips one feature, and "Restore Effects" turns the managed visual effects
			// off.
			App.Until(() => host.Features[(int)Feature.BlankScreen] && host.Features[(int)Feature.SuppressInput] && !host.Features[(int)Feature.VisualEffects], "the host's features");
			// Each button then names the opposite action.
			App.Until(() => Button("Unblank Screen") != null && Button("Allow Host Input") != null && Button("Reduce Effects") != null, "the buttons' states");

			Click("View Only");
			App.Until(() => !host.Features[(int)Feature.InputControl] && Button("Take Control") != null, "view-only");
			Deliver<UITapGestureRecognizer>(g => g.NumberOfTouchesRequired == 1, 30, 30, UIGestureRecognizerState.Ended);
			// In view-only mode a tap sends no click, so no red mark appears.
			Assert.NotEqual((255, 0, 0), Pixel(30, 30));
		}

		[Fact]
		public void TheToolbarMinimizesToARestoreButtonThatSnapsToACorner()
		{
			var toolbar = App.Ui(() => screen.View.Subviews.OfType<UIToolbar>().Single());
			// The restore button is the only UIButton directly on the screen's view.
			var restore = App.Ui(() => screen.View.Subviews.OfType<UIButton>().Single());

			Click("Minimize");
			Assert.True(toolbar.Hidden);
			App.Ui(() =>
			{
				var drag = restore.GestureRecognizers.OfType<UIPanGestureRecognizer>().Single();
				drag.Deliver(new CGPoint(100, 100), UIGestureRecognizerState.Began);
				drag.Deliver(new CGPoint(120, 110), UIGestureRecognizerState.Ended);
			});
			// Dropped near the top left, the button snaps to that corner.
			Assert.Equal(new CGPoint(22, 22), restore.Center);

			App.Ui(() => restore.SendActionForControlEvents(UIControlEvent.TouchUpInside));
			Assert.False(toolbar.Hidden);
			Assert.True(restore.Hidden);
		}

		[Fact]
		public void HelpShowsTheHelpPageAndBackLeavesTheSessionRunning()
		{
			Click("Help");
			var help = Assert.IsType<HelpScreen>(App.Shown);
			// The title is read on the UI thread and only matches once the page has loaded.
			App.Until(() => App.Ui(() => help.View.Subviews.OfType<WebKit.WKWebView>().Single().Title) == "Master4Mobile Help", "the help page");
			App.Ui(() => help.DismissViewController(true, null));

			Click("Back");

			// Back returns to the hosts list while the session stays connected.
			Assert.IsType<RecentHostsTableViewController>(App.Shown);
			Assert.Equal(ConnectState.Connected, screen.ConnectState);
		}
	}
}
