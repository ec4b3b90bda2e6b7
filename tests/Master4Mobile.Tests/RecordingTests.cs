using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using Foundation;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.Mono.IOS.Master;
using ProxyHost;
using UIKit;
using Xunit;

namespace Master4Mobile.Tests
{
	public class RecordingTests : IDisposable
	{
		readonly Host gateway = new Host(IPAddress.Loopback, 0);
		readonly MainTabBarController tabs;

		public RecordingTests()
		{
			gateway.Start();
			tabs = (MainTabBarController)App.Start();
		}

		public void Dispose() => gateway.Dispose();

		RemoteControlScreen Play(string Name, int Frames)
		{
			// The gateway holds a recording of that name and frame count before it is opened.
			gateway.Record(Name, Frames);
			var screen = App.Open(gateway.Port, Name, Recording: true);
			App.Until(() => screen.ConnectState == ConnectState.Connected, "the recording");
			return screen;
		}

		// The frame shown: frame i is red i * 20.
		static int Frame(RemoteControlScreen Screen)
		{
			var context = Screen.Display.OffscreenContext;
			if (context == null)
				return -1;
			var pixel = new byte[4];
			Marshal.Copy(context.Data, pixel, 0, 4);
			// A drawn frame has 200 and 100 in bytes 0 and 1, and byte 2 / 20 gives its index (100
			// gives frame 5). A missing context or anything else gives -1.
			return pixel[0] == 200 && pixel[1] == 100 ? pixel[2] / 20 : -1;
		}

		/// <summary>
		/// Until the length is known the position counts as 0, and the slider is not read.
		/// </summary>
		static double Position(RemoteControlScreen Screen) => Screen.Session.RecordingLength == 0 ? 0 : App.Ui(() => Controls(Screen).Subviews.OfType<UISlider>().Single().Value);

		static PlaybackControlsView Controls(RemoteControlScreen Screen) => Screen.View.Subviews.OfType<RemoteControlView>().Single().Subviews.OfType<PlaybackControlsView>().Single();

		static UISegmentedControl[] Segments(RemoteControlScreen Screen) => Controls(Screen).Subviews.OfType<UISegmentedControl>().ToArray();

		[Fact]
		public void ARecordingPlaysItsFramesInOrderAndIsThenListedWithItsLength()
		{
			var screen = Play("meeting", 10);

			int last = -1;
			App.Until(() =>
			{
				int frame = Frame(screen);
				// Frames may repeat but never go back.
				Assert.True(frame >= last, $"frame {frame} after {last}");
				last = frame;
				return frame >= 5;
			}, "the frames to play");

			var recordings = App.Tab<RecentRecordingsTableViewController>(3);
			var rows = App.Ui(() =>
			{
				recordings.TableView.ReloadData();
				return recordings.TableView.VisibleCells.Select(c => string.Join("|", c.Subviews[0].Subviews.OfType<UILabel>().Select(l => l.Text))).ToArray();
			});
			// Ten frames are listed with the length 0:00:10.
			Assert.Contains($"meeting|tcp:/127.0.0.1:{gateway.Port}|admin|0:00:10", rows);
		}

		[Fact]
		public void PauseStopsTheFramesTwoTimesPlaysFasterAndSeekingShowsThatFrame()
		{
			var screen = Play("long", 60);
			App.Until(() => Frame(screen) >= 1, "the playback");

			// Segment 0 toggles between play and pause.
			App.Ui(() => Segments(screen)[0].SendActionForControlEvents(UIControlEvent.ValueChanged));
			App.Until(() => Controls(screen).State == PlaybackControlsView.UIStateEnum.Paused, "the pause");
			var paused = Position(screen);
			Thread.Sleep(400);
			// While paused the position does not move, even after 400 ms.
			Assert.Equal(paused, Position(screen));

			App.Ui(() =>
			{
				Segments(screen)[0].SendActionForControlEvents(UIControlEvent.ValueChanged);
				// The speed is set before ValueChanged is sent, so the handler reads 2x.
				Segments(screen)[1].SelectedSegment = (int)PlaybackSpeedEnum.PlaybackSpeed2X;
				Segments(screen)[1].SendActionForControlEvents(UIControlEvent.ValueChanged);
			});
			// Playing must have visibly resumed before the measurement starts.
			App.Until(() => Position(screen) > paused + 1, "the playback to go on");
			var start = Position(screen);
			Thread.Sleep(1000);
			// More than 7 seconds of recording must pass in one second of real time.
			Assert.True(Position(screen) - start > 7, $"2x played {Position(screen) - start} seconds in a second");

			App.Ui(() =>
			{
				var slider = Controls(screen).Subviews.OfType<UISlider>().Single();
				// TouchDown starts the drag and TouchUpInside seeks to the value set between them,
				// 3.
				slider.SendActionForControlEvents(UIControlEvent.TouchDown);
				slider.Value = 3;
				slider.SendActionForControlEvents(UIControlEvent.TouchUpInside);
				Segments(screen)[0].SendActionForControlEvents(UIControlEvent.ValueChanged);
			});
			App.Until(() => Controls(screen).State == PlaybackControlsView.UIStateEnum.Paused, "the pause");
			// Frame 4 is accepted too, since one more frame may be drawn before the pause takes
			// effect.
			App.Until(() => Frame(screen) == 3 || Frame(screen) == 4, "the frame sought");
		}

		[Fact]
		public void ARecordingIsPlayedAgainFromTheListAndSwipedAway()
		{
			// With the list emptied, "demo" is row 0.
			App.Ui(() => { foreach (var key in RemoteControlSessionList.RecentRecordings.Keys.ToList()) RemoteControlSessionList.RecentRecordings.Remove(key); });
			var first = Play("demo", 5);
			App.Ui(() => first.Disconnect());
			var recordings = App.Tab<RecentRecordingsTableViewController>(3);

			App.Ui(() =>
			{
				recordings.TableView.ReloadData();
				recordings.RowSelected(recordings.TableView, NSIndexPath.FromRowSection(0, 0));
			});
			var again = App.Ui(() => ((UINavigationController)tabs.SelectedViewController).TopViewController as RemoteControlScreen);
			// Any frame drawn (0 or more) shows the recording is playing again.
			App.Until(() => Frame(again) >= 0, "the recording to play again");

			App.Ui(() => recordings.CommitEditingStyle(recordings.TableView, UITableViewCellEditingStyle.Delete, NSIndexPath.FromRowSection(0, 0)));
			Assert.Empty(new RemoteControlSessionList("RecentRecordings").Keys);
		}

		[Fact]
		public void ThePlaybackControlsFollowTheirStateRules()
		{
			App.Start();
			// A screen taken straight from the storyboard, never connected, so the controls are
			// driven only through UpdateState and their own events.
			var screen = App.Ui(() => (RemoteControlScreen)UIStoryboard.FromName("Main", null).InstantiateViewController("RemoteControlScreen"));
			var controls = App.Ui(() => Controls(screen));
			var slider = controls.Subviews.OfType<UISlider>().Single();
			bool? dragBegan = null;
			int cancels = 0, pauses = 0;
			controls.PositionSliderDragBegin += (s, wasPlaying) => dragBegan = wasPlaying;
			controls.PositionSliderDragCancel += (s, e) => cancels++;
			controls.Pause += (s, e) => pauses++;

			App.Ui(() => controls.UpdateState(PlaybackControlsView.UIStateEnum.Idle));
			// Idle disables the slider.
			Assert.False(slider.Enabled);

			App.Ui(() =>
			{
				controls.UpdateState(PlaybackControlsView.UIStateEnum.Paused);
				slider.SendActionForControlEvents(UIControlEvent.TouchDown);
			});
			Assert.Equal(PlaybackControlsView.UIStateEnum.SliderDragging, controls.State);
			// The drag began while paused, so wasPlaying is false.
			Assert.False(dragBegan);

			// Releasing outside the slider cancels the drag, returns to Paused and raises the
			// cancel event once.
			App.Ui(() => slider.SendActionForControlEvents(UIControlEvent.TouchUpOutside));
			Assert.Equal(PlaybackControlsView.UIStateEnum.Paused, controls.State);
			Assert.Equal(1, cancels);

			App.Ui(() =>
			{
				controls.UpdateState(PlaybackControlsView.UIStateEnum.Playing);
				controls.Subviews.OfType<UISegmentedControl>().First().SendActionForControlEvents(UIControlEvent.ValueChanged);
			});
			// A pause from Playing goes to PausePending, not straight to Paused, and raises Pause
			// once.
			Assert.Equal(PlaybackControlsView.UIStateEnum.PausePending, controls.State);
			Assert.Equal(1, pauses);
		}
	}
}
