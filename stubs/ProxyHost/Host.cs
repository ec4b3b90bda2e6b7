// Stand-in for a Proxy host reached through the Proxy gateway: it keeps a real framebuffer, checks the
// user name and password, and speaks the remote-control protocol of the app's engine (Proxy.Mono.ClientSDK.PrxRC).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.Mono.IOS.Master;
using Proxy.NetClient;
using SkiaSharp;

namespace ProxyHost
{
	public class Host : IDisposable
	{
		readonly TcpListener listener;
		readonly List<Stream> clients = new List<Stream>();

		public Host(IPAddress Address, int Port)
		{
			listener = new TcpListener(Address, Port);
			Framebuffer = new byte[Width * Height * 4];
			for (int y = 0; y < Height; y++)
				for (int x = 0; x < Width; x++)
					SetPixel(x, y, (byte)(x * 255 / Width), (byte)(y * 255 / Height), 128);
		}

		public string Name { get; set; } = "host1";

		public string Version { get; set; } = "12.5.0";

		// The credentials a master must give; none: anybody may connect.
		public string Username { get; set; }

		public string Password { get; set; }

		public string Message { get; set; }

		public DateTime? TrialExpires { get; set; }

		// Its certificate is one the master cannot trust (told after the welcome).
		public bool UntrustedCertificate { get; set; }

		// Screen updates sent as JPEG instead of raw bitmaps.
		public bool Jpeg { get; set; }

		public int Width { get; } = 320;

		public int Height { get; } = 240;

		// BGRA, top line first.
		public byte[] Framebuffer { get; }

		public (int X, int Y) Pointer { get; private set; } = (10, 10);

		// The feature toggles a master can change, by Feature.
		public bool[] Features { get; } = { false, false, false, true };

		// The gateway's recordings: frames of the whole screen, one a second of recording time.
		public Dictionary<string, List<byte[]>> Recordings { get; } = new Dictionary<string, List<byte[]>>();

		// Real time a second of recording takes at 1x.
		public static readonly TimeSpan RecordingSecond = TimeSpan.FromMilliseconds(200);

		// Makes a recording of numbered frames, each of one colour over the whole screen (frame i: red i * 20, green 100, blue 200).
		public void Record(string Name, int Frames)
		{
			var frames = new List<byte[]>();
			for (int i = 0; i < Frames; i++)
			{
				var frame = new byte[Framebuffer.Length];
				for (int o = 0; o < frame.Length; o += 4)
				{
					frame[o] = 200;
					frame[o + 1] = 100;
					frame[o + 2] = (byte)(i * 20);
					frame[o + 3] = 255;
				}
				frames.Add(frame);
			}
			Recordings[Name] = frames;
		}

		// What the keys typed on the host.
		public string Typed => typed.ToString();

		readonly System.Text.StringBuilder typed = new System.Text.StringBuilder();
		readonly HashSet<ushort> keysDown = new HashSet<ushort>();
		byte modifierKeys;

		// The modifier keys the master holds (KeyboardSender.ModifierValues).
		public byte ModifierKeys => modifierKeys;

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						var client = listener.AcceptTcpClient();
						new Thread(() => Serve(client)) { IsBackground = true }.Start();
					}
				}
				catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public void SetPixel(int X, int Y, byte R, byte G, byte B)
		{
			int o = (Y * Width + X) * 4;
			Framebuffer[o] = B;
			Framebuffer[o + 1] = G;
			Framebuffer[o + 2] = R;
			Framebuffer[o + 3] = 255;
		}

		// Fills a rectangle of the screen and sends it to the masters.
		public void Paint(SSP2007Protocol.RECT Rect, byte R, byte G, byte B)
		{
			for (int y = Rect.top; y < Rect.bottom; y++)
				for (int x = Rect.left; x < Rect.right; x++)
					SetPixel(x, y, R, G, B);
			Broadcast(s => SendScreen(s, Rect));
		}

		// Only the rectangles of the screen are shared (the rest shows the master's background).
		public void SendClipRegion(SSP2007Protocol.RECT Bounds, params SSP2007Protocol.RECT[] Rects) => Broadcast(s => Wire.Write(s, MessageType.ClipRegion, w =>
		{
			w.Write(Bounds);
			w.Write(Rects.Length);
			foreach (var rect in Rects)
				w.Write(rect);
		}));

		// The host's console in text mode: the characters with their attributes (colour in the low four bits).
		public void SendTextScreen(int Rows, int Columns, string Text, byte[] Attributes) => Broadcast(s =>
		{
			Wire.Write(s, MessageType.TextMode, w => { w.Write(Rows); w.Write(Columns); });
			Wire.Write(s, MessageType.TextScreen, w =>
			{
				w.Write(Rows * Columns);
				for (int i = 0; i < Rows * Columns; i++)
				{
					w.Write(i < Text.Length ? Text[i] : ' ');
					w.Write(Attributes[i % Attributes.Length]);
				}
			});
			Wire.Write(s, MessageType.ScreenComplete, null);
		});

		public void MovePointer(int X, int Y)
		{
			Pointer = (X, Y);
			Broadcast(s => Wire.Write(s, MessageType.CursorMove, w => { w.Write(X); w.Write(Y); }));
		}

		// Ends every session, telling the masters why.
		public void DisconnectAll(string Reason)
		{
			Broadcast(s =>
			{
				Wire.Write(s, MessageType.Bye, w => w.Write(Reason));
				((NetworkStream)s).Socket.Shutdown(SocketShutdown.Send);
			});
		}

		void Broadcast(Action<Stream> Send)
		{
			Stream[] targets;
			lock (clients)
				targets = clients.ToArray();
			foreach (var stream in targets)
				try
				{
					Send(stream);
				}
				catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
				{
				}
		}

		void Serve(TcpClient Client)
		{
			using var stream = Client.GetStream();
			try
			{
				if (!(Wire.Read(stream) is (MessageType.Hello, BinaryReader hello)))
					return;
				string user = hello.ReadString(), password = hello.ReadString();
				bool recording = hello.ReadBoolean();
				string item = hello.ReadString();
				while (Password != null && (user != Username || password != Password))
				{
					bool given = password.Length > 0;
					Wire.Write(stream, MessageType.CredentialsRequired, w =>
					{
						w.Write(given);
						w.Write(given ? "The user name or password is not correct." : $"{Name} asks for a user name and password.");
					});
					if (!(Wire.Read(stream) is (MessageType.Hello, BinaryReader retry)))
						return;
					user = retry.ReadString();
					password = retry.ReadString();
				}
				if (recording)
				{
					Play(stream, item);
					return;
				}
				lock (stream)
				{
					lock (clients)
						clients.Add(stream);
					Welcome(stream);
				}
				while (Wire.Read(stream) is (MessageType type, BinaryReader fields) && type != MessageType.Goodbye)
					Apply(stream, type, fields);
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
			}
			finally
			{
				lock (clients)
					clients.Remove(stream);
			}
		}

		// Plays a recording to the master: its frames at their times, with pause, speed and seek from the master.
		void Play(Stream S, string Name)
		{
			if (!Recordings.TryGetValue(Name, out var frames))
			{
				Wire.Write(S, MessageType.ConnectRefused, w => { w.Write(RemoteControlApplication.ErrorRefused); w.Write($"There is no recording {Name}."); });
				return;
			}
			Wire.Write(S, MessageType.Welcome, w => { w.Write(Name); w.Write(0u); w.Write(Version); });
			Wire.Write(S, MessageType.GraphicsMode, w => { w.Write(Width); w.Write(Height); w.Write(4); });
			Wire.Write(S, MessageType.ScreenComplete, null);
			var gate = new object();
			double position = 0, speed = 1;
			bool paused = false, ended = false;
			int shown = -1;
			void State(PlaybackStateEnum State) => Wire.Write(S, MessageType.PlaybackState, w => w.Write((byte)State));
			void Show()
			{
				int index = Math.Min((int)position, frames.Count - 1);
				if (index != shown)
				{
					shown = index;
					Wire.Write(S, MessageType.Bitmap, w => { w.Write(new SSP2007Protocol.RECT(0, 0, Width, Height)); w.WriteBytes(frames[index]); });
				}
				Wire.Write(S, MessageType.PlaybackProgress, w => { w.Write(position); w.Write((double)frames.Count); });
			}
			State(PlaybackStateEnum.Playing);
			Show();
			var player = new Thread(() =>
			{
				try
				{
					while (!ended)
					{
						Thread.Sleep(50);
						lock (gate)
						{
							if (paused || ended)
								continue;
							position = Math.Min(frames.Count, position + speed * 50 / RecordingSecond.TotalMilliseconds);
							Show();
							if (position >= frames.Count)
							{
								paused = true;
								State(PlaybackStateEnum.Stopped);
							}
						}
					}
				}
				catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
				{
				}
			}) { IsBackground = true };
			player.Start();
			while (Wire.Read(S) is (MessageType.PlaybackControl, BinaryReader control))
				lock (gate)
				{
					var command = (PlaybackCommand)control.ReadByte();
					double value = control.ReadDouble();
					switch (command)
					{
						case PlaybackCommand.Pause:
							paused = true;
							State(PlaybackStateEnum.Paused);
							break;
						case PlaybackCommand.Resume:
							paused = false;
							State(PlaybackStateEnum.Playing);
							break;
						case PlaybackCommand.Speed:
							speed = new[] { 1, 2, 4 }[(int)value];
							break;
						case PlaybackCommand.Seek:
							position = Math.Clamp(value, 0, frames.Count);
							Wire.Write(S, MessageType.SeekComplete, null);
							shown = -1;
							Show();
							break;
					}
				}
			ended = true;
		}

		void Welcome(Stream S)
		{
			Wire.Write(S, MessageType.Welcome, w =>
			{
				w.Write(Name);
				w.Write(ServiceFeatures);
				w.Write(Version);
			});
			if (TrialExpires is DateTime expires)
				Wire.Write(S, MessageType.TrialLicense, w =>
				{
					w.Write(expires.Ticks);
					w.Write((byte)Proxy.Mono.Transport.PrxNetClient.ProductTypeEnum.Host);
				});
			if (UntrustedCertificate)
				Wire.Write(S, MessageType.Error, w =>
				{
					w.Write(false);
					w.Write(RemoteControlApplication.ErrorCertificateNotTrusted);
					w.Write("The host's certificate is not trusted.");
				});
			if (Message != null)
				Wire.Write(S, MessageType.HostMessage, w =>
				{
					w.Write(Name);
					w.Write(Message);
					w.Write(true);
					w.Write(true);
				});
			Wire.Write(S, MessageType.GraphicsMode, w => { w.Write(Width); w.Write(Height); w.Write(4); });
			SendScreen(S, new SSP2007Protocol.RECT(0, 0, Width, Height));
			Wire.Write(S, MessageType.ScreenComplete, null);
			DefineArrow(S);
			Wire.Write(S, MessageType.CursorSet, w => w.Write(1));
			Wire.Write(S, MessageType.CursorMove, w => { w.Write(Pointer.X); w.Write(Pointer.Y); });
			for (byte f = 0; f < Features.Length; f++)
				SendFeature(S, (Feature)f);
		}

		// Host service features: blank screen, suppress input, visual effects, input control.
		const uint ServiceFeatures = 0xF;

		void SendFeature(Stream S, Feature Which) => Wire.Write(S, MessageType.FeatureState, w =>
		{
			w.Write((byte)Which);
			w.Write(Features[(int)Which]);
		});

		void SendScreen(Stream S, SSP2007Protocol.RECT Rect)
		{
			var pixels = new byte[Rect.Width * Rect.Height * 4];
			for (int y = 0; y < Rect.Height; y++)
				Array.Copy(Framebuffer, ((Rect.top + y) * Width + Rect.left) * 4, pixels, y * Rect.Width * 4, Rect.Width * 4);
			if (!Jpeg)
			{
				Wire.Write(S, MessageType.Bitmap, w => { w.Write(Rect); w.WriteBytes(pixels); });
				return;
			}
			using var bitmap = new SKBitmap(new SKImageInfo(Rect.Width, Rect.Height, SKColorType.Bgra8888, SKAlphaType.Premul));
			System.Runtime.InteropServices.Marshal.Copy(pixels, 0, bitmap.GetPixels(), pixels.Length);
			using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 100);
			Wire.Write(S, MessageType.Jpeg, w => { w.Write(Rect); w.WriteBytes(data.ToArray()); });
		}

		// A 16x16 arrow: 32-bit colour scans, top line first, and a 1-bit mask (set where the arrow is), bottom line first.
		void DefineArrow(Stream S)
		{
			const int size = 16;
			Wire.Write(S, MessageType.CursorDefine, w =>
			{
				w.Write(1);
				w.Write(size);
				w.Write(size);
				w.Write(32);
				w.Write(0);
				w.Write(0);
				w.Write(true);
				for (int y = 0; y < size; y++)
					w.WriteBytes(Enumerable.Range(0, size).SelectMany(x => x <= y ? new byte[] { 0, 0, 0, 255 } : new byte[4]).ToArray());
				for (int y = size - 1; y >= 0; y--)
				{
					var scan = new byte[size / 8];
					for (int x = 0; x <= y; x++)
						scan[x / 8] |= (byte)(0x80 >> (x % 8));
					w.WriteBytes(scan);
				}
			});
		}

		// What the master sends: feature toggles, and input while the master has input control. A click leaves
		// a 3x3 mark of its button's colour where it landed (left red, right blue, middle green); a drag, a red trail.
		void Apply(Stream S, MessageType Type, BinaryReader Fields)
		{
			switch (Type)
			{
				case MessageType.SetFeature:
					var which = (Feature)Fields.ReadByte();
					Features[(int)which] = Fields.ReadBoolean();
					Broadcast(s => SendFeature(s, which));
					return;
				case MessageType.PointerEvent when Features[(int)Feature.InputControl]:
					var action = (PointerAction)Fields.ReadByte();
					int x = Math.Clamp(Fields.ReadInt32(), 0, Width - 1), y = Math.Clamp(Fields.ReadInt32(), 0, Height - 1);
					var button = (PointerPopupView.MouseButtons)Fields.ReadByte();
					MovePointer(x, y);
					if (action == PointerAction.Release || action == PointerAction.Drag)
						Paint(new SSP2007Protocol.RECT(Math.Max(0, x - 1), Math.Max(0, y - 1), Math.Min(Width, x + 2), Math.Min(Height, y + 2)),
							(byte)(button == PointerPopupView.MouseButtons.Left ? 255 : 0), (byte)(button == PointerPopupView.MouseButtons.Middle ? 255 : 0), (byte)(button == PointerPopupView.MouseButtons.Right ? 255 : 0));
					return;
				case MessageType.KeyEvent when Features[(int)Feature.InputControl]:
					ushort code = Fields.ReadUInt16();
					if (!Fields.ReadBoolean())
					{
						keysDown.Remove(code);
						return;
					}
					keysDown.Add(code);
					bool shift = keysDown.Contains(0x10) || (modifierKeys & (byte)KeyboardSender.ModifierValues.LeftShift) != 0;
					if (code == 0x08 && typed.Length > 0)
						typed.Length--;
					else if (code >= 'A' && code <= 'Z')
						typed.Append(shift ? (char)code : char.ToLowerInvariant((char)code));
					else if (code == ' ' || code >= '0' && code <= '9')
						typed.Append((char)code);
					else if (code == 0x0D)
						typed.Append('\n');
					return;
				case MessageType.ModifierKeys:
					modifierKeys = Fields.ReadByte();
					return;
			}
		}

		HttpListener webConsole;

		public int WebConsolePort { get; private set; }

		// The Web Console: a page listing the host and the gateway's recordings as links the app opens
		// (m4m://open?...), behind the same user name and password as the host.
		public void StartWebConsole(int Port = 0)
		{
			if (Port == 0)
			{
				var free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				Port = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
			}
			WebConsolePort = Port;
			webConsole = new HttpListener();
			webConsole.Prefixes.Add($"http://127.0.0.1:{Port}/");
			webConsole.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
						ServePage(webConsole.GetContext());
				}
				catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
				{
				}
			}) { IsBackground = true }.Start();
		}

		void ServePage(HttpListenerContext Context)
		{
			var response = Context.Response;
			response.Headers["Server"] = "Proxy Web Console/" + Version;
			var given = Context.Request.Headers["Authorization"];
			if (Password != null && given != "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Username + ":" + Password)))
			{
				response.StatusCode = 401;
				response.Headers["WWW-Authenticate"] = "Basic realm=\"Proxy Web Console\"";
				response.Close();
				return;
			}
			string Link(string Kind, string Name) => $"<li><a href=\"m4m://open?gateway=127.0.0.1&amp;protocol=tcp&amp;port={Port}&amp;{Kind}={Name}\">{Name}</a></li>";
			var page = $"<html><head><title>Proxy Web Console</title></head><body><h1>Hosts</h1><ul>{Link("host", Name)}</ul><h1>Recordings</h1><ul>"
				+ string.Concat(Recordings.Keys.Select(r => Link("recording", r))) + "</ul></body></html>";
			var bytes = System.Text.Encoding.UTF8.GetBytes(page);
			response.ContentType = "text/html";
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		public void Dispose()
		{
			webConsole?.Close();
			listener.Stop();
			Broadcast(s => s.Close());
		}
	}
}
