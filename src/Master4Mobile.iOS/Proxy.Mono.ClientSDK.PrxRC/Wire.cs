using System;
using System.IO;
using System.Text;

namespace Proxy.Mono.ClientSDK.PrxRC
{
	// The messages of the remote-control protocol.
	public enum MessageType : byte
	{
		// Master to host
		Hello = 1,
		PointerEvent,
		KeyEvent,
		ModifierKeys,
		SetFeature,
		PlaybackControl,
		Goodbye,

		// Host to master
		CredentialsRequired = 20,
		Welcome,
		ConnectRefused,
		HostMessage,
		TrialLicense,
		GraphicsMode,
		Bitmap,
		Jpeg,
		ClipRegion,
		CursorDefine,
		CursorSet,
		CursorMove,
		TextMode,
		TextScreen,
		ScreenComplete,
		FeatureState,
		PlaybackProgress,
		PlaybackState,
		SeekComplete,
		Error,
		Bye
	}

	// A message on the wire: its type, the length of its fields, then the fields (little-endian; strings
	// with their UTF-8 length first).
	public static class Wire
	{
		public static void Write(Stream Stream, MessageType Type, Action<BinaryWriter> Fields)
		{
			var body = new MemoryStream();
			using (var writer = new BinaryWriter(body, Encoding.UTF8, true))
				Fields?.Invoke(writer);
			// A frame is one type byte, four length bytes, then the body; an empty body gives a
			// 5-byte frame.
			var frame = new byte[5 + body.Length];
			frame[0] = (byte)Type;
			BitConverter.TryWriteBytes(new Span<byte>(frame, 1, 4), (int)body.Length);
			body.ToArray().CopyTo(frame, 5);
			// Writers share the stream through this lock, so frames from different threads never
			// interleave.
			lock (Stream)
			{
				Stream.Write(frame, 0, frame.Length);
				Stream.Flush();
			}
		}

		// The next message, or null at the end of the stream.
		public static (MessageType Type, BinaryReader Fields)? Read(Stream Stream)
		{
			var header = new byte[5];
			// A stream that ends inside the header or the body yields null, and the partial
			// message is dropped.
			if (!ReadAll(Stream, header))
				return null;
			// The body length comes from header bytes 1 to 4, as Write put it there.
			var body = new byte[BitConverter.ToInt32(header, 1)];
			if (!ReadAll(Stream, body))
				return null;
			return ((MessageType)header[0], new BinaryReader(new MemoryStream(body), Encoding.UTF8));
		}

		static bool ReadAll(Stream Stream, byte[] Buffer)
		{
			int done = 0;
			// Stream.Read may return fewer bytes than asked, so this loops until the buffer is
			// full; 0 means the stream ended.
			while (done < Buffer.Length)
			{
				int read = Stream.Read(Buffer, done, Buffer.Length - done);
				if (read == 0)
					return false;
				done += read;
			}
			return true;
		}

		/// <summary>
		/// The order left, top, right, bottom must match ReadRect.
		/// </summary>
		public static void Write(this BinaryWriter Writer, SSP2007Protocol.RECT Rect)
		{
			Writer.Write(Rect.left);
			Writer.Write(Rect.top);
			Writer.Write(Rect.right);
			Writer.Write(Rect.bottom);
		}

		public static SSP2007Protocol.RECT ReadRect(this BinaryReader Reader) =>
			new SSP2007Protocol.RECT(Reader.ReadInt32(), Reader.ReadInt32(), Reader.ReadInt32(), Reader.ReadInt32());

		/// <summary>
		/// A length prefix, then the bytes; ReadBytes below reads the same layout back.
		/// </summary>
		public static void WriteBytes(this BinaryWriter Writer, byte[] Bytes)
		{
			Writer.Write(Bytes.Length);
			Writer.Write(Bytes);
		}

		public static byte[] ReadBytes(this BinaryReader Reader) => Reader.ReadBytes(Reader.ReadInt32());
	}
}
