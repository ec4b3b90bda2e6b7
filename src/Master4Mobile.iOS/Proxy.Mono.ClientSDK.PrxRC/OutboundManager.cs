using System.IO;
using Proxy.Mono.IOS.Master;

namespace Proxy.Mono.ClientSDK.PrxRC
{
	/// <summary>
	/// Written as its byte value, so reordering members changes what the host receives.
	/// </summary>
	public enum PlaybackCommand : byte
	{
		Pause,
		Resume,
		Speed,
		Seek
	}

	/// <summary>
	/// Also written as a byte; the order of members fixes their values.
	/// </summary>
	public enum PointerAction : byte
	{
		Press,
		Release,
		Move,
		Drag
	}

	// Sends the user's input to the host of a session.
	public partial class OutboundManager
	{
		// The session's connection to the host.
		internal Stream Stream { get; set; }

		/// <summary>
		/// Press, release and drag differ only in the action byte sent with the button.
		/// </summary>
		public void SendPointerPress(SSP2007Protocol.POINT Position, PointerPopupView.MouseButtons Button, PointerPopupView.MouseButtons ButtonsHeld)
		{
			SendPointer(PointerAction.Press, Position, Button);
		}

		public void SendPointerRelease(SSP2007Protocol.POINT Position, PointerPopupView.MouseButtons Button, PointerPopupView.MouseButtons ButtonsHeld)
		{
			SendPointer(PointerAction.Release, Position, Button);
		}

		public void SendPointerDrag(SSP2007Protocol.POINT Position, PointerPopupView.MouseButtons Button, PointerPopupView.MouseButtons ButtonsHeld)
		{
			SendPointer(PointerAction.Drag, Position, Button);
		}

		/// <summary>
		/// A move carries no button.
		/// </summary>
		public void SendPointerMove(SSP2007Protocol.POINT Position)
		{
			SendPointer(PointerAction.Move, Position, PointerPopupView.MouseButtons.None);
		}

		public void SendModifierKeys(byte ModifierKeys)
		{
			Send(MessageType.ModifierKeys, w => w.Write(ModifierKeys));
		}

		public void SendKey(ushort KeyCode, bool Down)
		{
			Send(MessageType.KeyEvent, w =>
			{
				w.Write(KeyCode);
				w.Write(Down);
			});
		}

		// Asks the host to turn a feature on or off; the host answers with its new state.
		public void SetFeature(Feature Which, bool On)
		{
			Send(MessageType.SetFeature, w =>
			{
				w.Write((byte)Which);
				w.Write(On);
			});
		}

		// Playback of a recording: pause, resume, speed (PlaybackSpeedEnum) and seek (seconds).
		public void SendPlaybackControl(PlaybackCommand Command, double Value = 0)
		{
			Send(MessageType.PlaybackControl, w =>
			{
				w.Write((byte)Command);
				w.Write(Value);
			});
		}

		/// <summary>
		/// Field order is the action byte, x and y as 32-bit integers, then the button as a byte.
		/// </summary>
		private void SendPointer(PointerAction Action, SSP2007Protocol.POINT Position, PointerPopupView.MouseButtons Button)
		{
			Send(MessageType.PointerEvent, w =>
			{
				w.Write((byte)Action);
				w.Write(Position.x);
				w.Write(Position.y);
				w.Write((byte)Button);
			});
		}

		/// <summary>
		/// Drops the message while no stream is set. Write failures after the session ends are
		/// swallowed.
		/// </summary>
		private void Send(MessageType Type, System.Action<BinaryWriter> Fields)
		{
			if (Stream == null)
				return;
			try
			{
				Wire.Write(Stream, Type, Fields);
			}
			catch (System.Exception ex) when (ex is IOException || ex is System.ObjectDisposedException)
			{
				// the session has ended; its Disconnected event tells
			}
		}
	}
}
