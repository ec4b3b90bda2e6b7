using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Proxy.Mono.Transport.PrxNetClient;

namespace Proxy.Mono.ClientSDK.PrxRC
{
	/// <summary>
	/// Sent as a byte by SetFeature and read back the same way from FeatureState, so the values
	/// must match on both ends.
	/// </summary>
	public enum Feature : byte
	{
		BlankScreen,
		SuppressInput,
		VisualEffects,
		InputControl
	}

	public partial class RemoteControlApplication
	{
		// Error codes of ErrorEventArgs
		public const int ErrorConnect = 1;
		public const int ErrorCredentialsRequired = 2;
		public const int ErrorCredentialsRejected = 3;
		public const int ErrorCertificateNotTrusted = 4;
		/// <summary>
		/// ConnectRefused passes the host's own code through, so a code may fall outside 1 to 5.
		/// </summary>
		public const int ErrorRefused = 5;

		private readonly PrxGraphicsDisplay display;
		private TcpClient client;
		private Stream stream;
		/// <summary>
		/// Set by Disconnect, so the end is reported as not by the host, with an empty reason.
		/// </summary>
		private bool closing;

		public RemoteControlApplication(PrxGraphicsDisplay Display)
		{
			display = Display;
			OutboundManager = new OutboundManager();
		}

		public OutboundManager OutboundManager { get; }

		public ConnectState State { get; private set; }

		public string HostName { get; private set; }

		// Whether the host takes this master's input (else the session is view-only).
		public bool InputControl { get; private set; } = true;

		// Connects to the gateway and asks for the host (or the recording) the key names; what follows comes as events.
		public void Connect(string Address, int Port, string Username, string Password, bool Recording, string ItemKey)
		{
			// Returns at once; the connection is made on a background thread named after the key.
			State = ConnectState.Connecting;
			closing = false;
			// A background thread does not keep the process alive at exit.
			new Thread(() => Run(Address, Port, Username, Password, Recording, ItemKey)) { IsBackground = true, Name = "PrxRC " + ItemKey }.Start();
		}

		// The user's credentials, when the host asked for them.
		public void SendCredentials(string Username, string Password)
		{
			// A second Hello with only the name and password; the first also carried the recording
			// flag and the key.
			try
			{
				Wire.Write(stream, MessageType.Hello, w =>
				{
					w.Write(Username ?? "");
					w.Write(Password ?? "");
				});
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
				// the host has closed the connection meanwhile
				ConnectFailed?.Invoke(this, new ErrorEventArgs { ErrorCode = ErrorConnect, Message = ex.Message });
			}
		}

		public void Disconnect()
		{
			// Does nothing before a stream exists, while a close is already under way, or after
			// the end.
			if (stream == null || closing || State == ConnectState.Disconnected)
				return;
			closing = true;
			State = ConnectState.Disconnecting;
			try
			{
				// Goodbye is best effort. Closing the client then makes the read loop in Run stop
				// and raise Disconnected.
				Wire.Write(stream, MessageType.Goodbye, null);
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
			}
			client.Close();
		}

		private void Run(string Address, int Port, string Username, string Password, bool Recording, string ItemKey)
		{
			ConnectProgress?.Invoke(this, new ConnectionProgressEventArgs { Message = $"Connecting to {Address}:{Port}" });
			try
			{
				client = new TcpClient();
				client.Connect(Address, Port);
				stream = client.GetStream();
				// Handed over before Hello, so input sent from now on goes to this connection.
				OutboundManager.Stream = stream;
				Wire.Write(stream, MessageType.Hello, w =>
				{
					w.Write(Username ?? "");
					w.Write(Password ?? "");
					w.Write(Recording);
					w.Write(ItemKey ?? "");
				});
			}
			catch (Exception ex) when (ex is SocketException || ex is IOException)
			{
				// The failure may come before GetStream, so the client is closed here as well.
				client.Close();
				State = ConnectState.Disconnected;
				ConnectFailed?.Invoke(this, new ErrorEventArgs { ErrorCode = ErrorConnect, Message = ex.Message });
				return;
			}
			// Kept when the link drops without a Bye; a Bye replaces it with the host's text.
			string reason = "The connection to the host was lost.";
			try
			{
				// The loop also ends when Wire.Read gives no message.
				while (Wire.Read(stream) is (MessageType type, BinaryReader fields))
				{
					if (type == MessageType.Bye)
					{
						reason = fields.ReadString();
						break;
					}
					Dispatch(type, fields);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			// A link lost before Welcome raises no Disconnected unless Disconnect was called.
			var wasConnected = State == ConnectState.Connected || State == ConnectState.Disconnecting;
			State = ConnectState.Disconnected;
			client.Close();
			if (wasConnected || closing)
				Disconnected?.Invoke(this, new DisconnectedEventArgs { ByHost = !closing, Reason = closing ? "" : reason });
		}

		/// <summary>
		/// Fields must be read in the order the host wrote them. An unknown type is skipped with
		/// its fields unread.
		/// </summary>
		private void Dispatch(MessageType Type, BinaryReader R)
		{
			switch (Type)
			{
				case MessageType.CredentialsRequired:
					// The connection stays open, and the caller answers with SendCredentials.
					bool rejected = R.ReadBoolean();
					ConnectFailed?.Invoke(this, new ErrorEventArgs { ErrorCode = rejected ? ErrorCredentialsRejected : ErrorCredentialsRequired, Message = R.ReadString() });
					break;
				case MessageType.ConnectRefused:
					ConnectFailed?.Invoke(this, new ErrorEventArgs { ErrorCode = R.ReadInt32(), Message = R.ReadString() });
					break;
				case MessageType.Welcome:
					// State becomes Connected before the handlers run. Then ConnectSucceeded, the
					// host version and the features follow in that order.
					State = ConnectState.Connected;
					HostName = R.ReadString();
					uint features = R.ReadUInt32();
					string version = R.ReadString();
					ConnectSucceeded?.Invoke(this, new ConnectedEventArgs { HostName = HostName });
					HostVersionAvailable?.Invoke(this, new HostVersionAvailableEventArgs { Version = version });
					HostServiceFeaturesChanged?.Invoke(this, new HostServiceFeaturesChangedEventArgs { Features = features });
					break;
				case MessageType.HostMessage:
					HostMessage?.Invoke(this, new HostMessageEventArgs { Caption = R.ReadString(), Message = R.ReadString(), AllowOk = R.ReadBoolean(), AllowDisconnect = R.ReadBoolean() });
					break;
				case MessageType.TrialLicense:
					// The value is taken as DateTime ticks, in 100-nanosecond units.
					TrialLicenseInformation?.Invoke(this, new TrialLicenseInformationEventArgs { ExpirationDate = new DateTime(R.ReadInt64()), ProductType = (ProductTypeEnum)R.ReadByte() });
					break;
				case MessageType.GraphicsMode:
					// Width, height and bytes per pixel, in that order.
					display.SetGraphicsMode(R.ReadInt32(), R.ReadInt32(), R.ReadInt32());
					break;
				case MessageType.Bitmap:
					// The rectangle comes before the bytes on the wire; reading the bytes first
					// would misread both.
					var bitmapRect = R.ReadRect();
					display.SetDisplayBitmap(R.ReadBytes(), bitmapRect, BitmapFormatEnum.BGRA32);
					break;
				case MessageType.Jpeg:
					var jpegRect = R.ReadRect();
					display.SetDisplayJPEG(R.ReadBytes(), jpegRect);
					break;
				case MessageType.ClipRegion:
					var bounds = R.ReadRect();
					var rects = new List<SSP2007Protocol.RECT>();
					// A count comes first, then that many rectangles; a count of zero or less
					// gives an empty list.
					for (int n = R.ReadInt32(); n > 0; n--)
						rects.Add(R.ReadRect());
					display.SetDesktopClipRegion(bounds, rects);
					break;
				case MessageType.CursorDefine:
					int id = R.ReadInt32();
					// Wire order is id, width, height, bits per pixel, hotspot x and y, the alpha
					// flag, then Height data lines and Height mask lines.
					var shape = new SSP2007Protocol.CURSORSHAPE16 { Width = R.ReadInt32(), Height = R.ReadInt32(), BitsPerPixel = R.ReadInt32() };
					shape.hotspot = new SSP2007Protocol.POINT(R.ReadInt32(), R.ReadInt32());
					bool alpha = R.ReadBoolean();
					shape.data = ReadScans(R, shape.Height);
					shape.mask = ReadScans(R, shape.Height);
					display.DefineCursor(id, shape, alpha, 1);
					break;
				case MessageType.CursorSet:
					display.SetCurrentCursor(R.ReadInt32());
					break;
				case MessageType.CursorMove:
					display.MoveCursor(R.ReadInt32(), R.ReadInt32(), false);
					break;
				case MessageType.TextMode:
					display.SetTextMode(R.ReadInt32(), R.ReadInt32());
					break;
				case MessageType.TextScreen:
					// A cell count comes first, then a char and an attribute byte per cell; a
					// negative count throws OverflowException.
					var cells = new DOSProtocol.CHARATTR[R.ReadInt32()];
					for (int i = 0; i < cells.Length; i++)
						cells[i] = new DOSProtocol.CHARATTR { character = R.ReadChar(), textattr = R.ReadByte() };
					display.SetTextScreenData(cells);
					break;
				case MessageType.ScreenComplete:
					display.ScreenComplete();
					break;
				case MessageType.FeatureState:
					FeatureChanged((Feature)R.ReadByte(), R.ReadBoolean());
					break;
				case MessageType.PlaybackProgress:
					PlaybackProgress?.Invoke(this, new PlaybackProgressEventArgs { Position = R.ReadDouble(), Length = R.ReadDouble() });
					break;
				case MessageType.PlaybackState:
					PlaybackStateChanged?.Invoke(this, new PlaybackStateChangeEventArgs { State = (PlaybackStateEnum)R.ReadByte() });
					break;
				case MessageType.SeekComplete:
					SeekComplete?.Invoke(this, EventArgs.Empty);
					break;
				case MessageType.Error:
					// The flag sends the same fields to GeneralFailureError or to NonFatalError.
					bool fatal = R.ReadBoolean();
					var error = new ErrorEventArgs { ErrorCode = R.ReadInt32(), Message = R.ReadString() };
					(fatal ? GeneralFailureError : NonFatalError)?.Invoke(this, error);
					break;
			}
		}

		/// <summary>
		/// Zero lines give an empty array; a negative count throws OverflowException.
		/// </summary>
		private static byte[][] ReadScans(BinaryReader R, int Lines)
		{
			var scans = new byte[Lines][];
			for (int i = 0; i < Lines; i++)
				scans[i] = R.ReadBytes();
			return scans;
		}

		/// <summary>
		/// Only InputControl is also stored; the other features are only reported.
		/// </summary>
		private void FeatureChanged(Feature Which, bool On)
		{
			switch (Which)
			{
				case Feature.BlankScreen:
					BlankHostScreenChanged?.Invoke(this, new BlankHostScreenChangedEventArgs { Blanked = On });
					break;
				case Feature.SuppressInput:
					SuppressHostConsoleInputChanged?.Invoke(this, new SuppressHostConsoleInputChangedEventArgs { Suppressed = On });
					break;
				case Feature.VisualEffects:
					ManagedVisualEffectsChanged?.Invoke(this, new ManagedVisualEffectsChangedEventArgs { Managed = On });
					break;
				case Feature.InputControl:
					// Stored before the event, so handlers read the new value.
					InputControl = On;
					InputControlChanged?.Invoke(this, EventArgs.Empty);
					break;
			}
		}
	}
}
