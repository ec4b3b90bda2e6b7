namespace Proxy.Mono.ClientSDK.PrxRC
{
	// Screen structures of the remote-control protocol (graphics mode).
	public static class SSP2007Protocol
	{
		public struct POINT
		{
			public int x;
			public int y;

			public POINT(int X, int Y)
			{
				x = X;
				y = Y;
			}
		}

		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public RECT(int Left, int Top, int Right, int Bottom)
			{
				left = Left;
				top = Top;
				right = Right;
				bottom = Bottom;
			}

			/// <summary>
			/// For example, left 10 and right 30 give a width of 20; the result is negative if
			/// right is less than left.
			/// </summary>
			public int Width => right - left;

			public int Height => bottom - top;
		}

		// A cursor shape: its scan lines of colour data and of the 1-bit mask, top line first.
		public struct CURSORSHAPE16
		{
			public POINT hotspot;
			public int Width;
			public int Height;
			public int BitsPerPixel;
			public byte[][] data;
			public byte[][] mask;
		}
	}

	// Screen structures of the remote-control protocol (text mode).
	public static class DOSProtocol
	{
		public struct CHARATTR
		{
			public char character;
			public byte textattr;
		}
	}

	public enum BitmapFormatEnum
	{
		/// <summary>
		/// The only format the session passes to SetDisplayBitmap.
		/// </summary>
		BGRA32 = 0
	}

	public enum PlaybackStateEnum
	{
		Stopped,
		Playing,
		Paused
	}

	public enum ConnectState
	{
		Disconnected,
		Connecting,
		Connected,
		Disconnecting
	}

	// What the engine draws the host's screen with.
	public interface PrxGraphicsDisplay
	{
		void SetGraphicsMode(int Width, int Height, int BytesPerPixel);

		void SetDisplayBitmap(byte[] RawImageData, SSP2007Protocol.RECT Rect, BitmapFormatEnum BitmapFormat);

		void SetDisplayJPEG(byte[] JPEGImageData, SSP2007Protocol.RECT Rect);

		void SetDesktopClipRegion(SSP2007Protocol.RECT ScreenBoundsRectangle, System.Collections.Generic.List<SSP2007Protocol.RECT> ClipRegionRectangles);

		/// <summary>
		/// The session always passes 1 as CursorVersion; SetCurrentCursor later selects a shape by
		/// its nID.
		/// </summary>
		void DefineCursor(int nID, SSP2007Protocol.CURSORSHAPE16 CursorShape, bool IsAlphaBlended, int CursorVersion);

		void SetCurrentCursor(int ShapeID);

		/// <summary>
		/// The session passes false for every move the host reports.
		/// </summary>
		void MoveCursor(int X, int Y, bool FlagSameAsMaster);

		void SetTextMode(int Rows, int Columns);

		void SetTextScreenData(DOSProtocol.CHARATTR[] ScreenData);

		void ScreenComplete();
	}
}
