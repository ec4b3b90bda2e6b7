/*
 * Renders a remote host's screen into an offscreen CoreGraphics bitmap and tells an attached
 * IRemoteControlSurface which areas changed so they can be redrawn. SetGraphicsMode or SetTextMode
 * must run first, because they create the context that the drawing methods write into and hand it
 * to the surface. Graphics updates arrive as JPEG or raw 32-bit tiles placed at protocol
 * rectangles, and text mode paints one coloured block per character cell. Cursor shapes are
 * decoded once into CursorCacheEntry objects kept by shape ID. Surface calls are skipped while no
 * surface is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreAnimation;
using CoreGraphics;
using CoreText;
using Foundation;
using UIKit;
using Proxy.Mono.ClientSDK.PrxRC;

namespace Proxy.Mono.IOS.Master
{
	public partial class PrxGraphicsDisplayIOS : PrxGraphicsDisplay
	{
		private CGColor backgroundColor;
		private CGColor clipRegionBorderColor;
		
		private CGBitmapContext context;
		private CALayer layer;
		private UIViewController controller;
		
		private CursorCacheEntry defaultArrowCursor;
		
		private CGColor[] TextModePalette;
		
		private bool renderEnabled = true;
		
		private int textRows;
		private int textColumns;
		
		private int textWidth;
		private int textHeight;
		private nfloat textLineHeight;
		private CTFont textFont;
		
		private Dictionary<int, BitmapFormatEnum> bitmapFormatMap;
		
		/// <summary>
		/// Maps cursor shape IDs to decoded images. currentCursorShape starts at -1, so no defined
		/// shape counts as current until one is chosen.
		/// </summary>
		private Dictionary<int, CursorCacheEntry> cursorCache;
		private int currentCursorShape = -1;
		private CGPoint currentCursorPosition;
		
		private IRemoteControlSurface rcSurface;
		
		public PrxGraphicsDisplayIOS(UIViewController Controller)
		{
			this.Init(Controller);
		}
		
		public CALayer Layer
		{
			set => layer = value;
		}
		
		public IRemoteControlSurface RCSurface
		{
			set => rcSurface = value;
		}
		
		public CGPoint CurrentPointerPosition => currentCursorPosition;
		
		public CGColor BackgroundColor
		{
			set => backgroundColor = value;
		}
		
		private void Init(UIViewController Controller)
		{
			controller = Controller;
			TextModePalette = CreateTextModePalette();
			clipRegionBorderColor = UIColor.Gray.CGColor;
			cursorCache = new Dictionary<int, CursorCacheEntry>();
		}
		
		/// <summary>
		/// The decoded JPEG is drawn into the target rect, so CoreGraphics scales it if its pixel
		/// size differs from Rect. Only that rect is reported as changed.
		/// </summary>
		public void SetDisplayJPEG(byte[] JPEGImageData, SSP2007Protocol.RECT Rect)
		{
			using CGDataProvider dataProvider = new CGDataProvider(JPEGImageData, 0, JPEGImageData.Length);
			using CGImage image = CGImage.FromJPEG(dataProvider, null, shouldInterpolate: false, CGColorRenderingIntent.Default);
			CGRect targetRect = new CGRect(Rect.left, Rect.top, Rect.Width, Rect.Height);
			context.DrawImage(targetRect, image);
			rcSurface?.RenderDisplay(new List<CGRect>(new[]
			{
				targetRect
			}));
		}
		
		/// <summary>
		/// Pixel data is read as premultiplied BGRA in little-endian 32-bit words, with rows of
		/// Rect.Width*4 bytes, so a 100x50 tile must supply 20,000 bytes.
		/// </summary>
		public void SetDisplayBitmap(byte[] RawImageData, SSP2007Protocol.RECT Rect, BitmapFormatEnum BitmapFormat)
		{
			using CGDataProvider provider = new CGDataProvider(RawImageData, 0, RawImageData.Length);
			using CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB();
			CGImage sourceImage = new CGImage(Rect.Width, Rect.Height, 8, 32,
				Rect.Width * 4, colorSpace, (CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst), provider, null, false, CGColorRenderingIntent.Default);
			using (sourceImage)
			{
				CGRect targetRect = new CGRect(Rect.left, Rect.top, Rect.Width, Rect.Height);
				context.DrawImage(targetRect, sourceImage);
				rcSurface?.RenderDisplay(new List<CGRect>(new []
				{
					targetRect
				}));
			}
		}
		
		public CGBitmapContext OffscreenContext => context;
		
		/// <summary>
		/// Repaints the whole desktop: it clears the bitmap, fills the screen bounds with the
		/// background colour, then draws each clip rectangle as a 2-pixel grey frame around a
		/// transparent hole.
		/// </summary>
		public void SetDesktopClipRegion(SSP2007Protocol.RECT ScreenBoundsRectangle, List<SSP2007Protocol.RECT> ClipRegionRectangles)
		{
			CGRect clipping = new CGRect(ScreenBoundsRectangle.left, ScreenBoundsRectangle.top,
				ScreenBoundsRectangle.Width, ScreenBoundsRectangle.Height);
			this.context.ClearRect(new CGRect(0, 0, context.Width, context.Height));
			context.SaveState();
			context.ClipToRect(clipping);
			context.SetFillColor(backgroundColor);
			context.FillRect(clipping);
			context.SetFillColor(clipRegionBorderColor);
			foreach (var item in ClipRegionRectangles)
			{
				// The border is painted before the holes are cleared, so only a ring survives. For
				// a rect at (10,10) sized 100x50, this fills (8,8,104,54) and the second loop
				// clears (10,10,100,50).
				context.FillRect(new CGRect(item.left - 2, item.top - 2, item.Width + 4, item.Height + 4));
			}
			foreach (var item in ClipRegionRectangles)
			{
				context.ClearRect(new CGRect(item.left, item.top, item.Width, item.Height));
			}
			// Restoring state drops the clip to the screen bounds, so later drawing is not limited
			// by it.
			context.RestoreState();
			rcSurface?.RenderDisplay(new List<CGRect>(new []
			{
				clipping
			}));
		}
		
		/// <summary>
		/// Decodes the shape up front, then stores it under nID and replaces any earlier entry.
		/// </summary>
		public void DefineCursor(int nID, SSP2007Protocol.CURSORSHAPE16 CursorShape, bool IsAlphaBlended, int CursorVersion)
		{
			CursorCacheEntry cachedCursor = new CursorCacheEntry(CursorShape, IsAlphaBlended, CursorVersion);
			// ID 65535 is only cached: it never becomes the current cursor and nothing is sent to
			// the surface.
			if (nID == 65535)
			{
				cursorCache[nID] = cachedCursor;
				return;
			}
			// Defining ID 0 also makes it current and first shows the default arrow with a 0,0 hot
			// spot. Because currentCursorShape is then 0, the block below applies the new shape at
			// once.
			if (nID == 0)
			{
				currentCursorShape = nID;
				if (rcSurface != null)
				{
					rcSurface.SetPointer(CurrentPointerPosition, false, defaultArrowCursor.MaskImage,
						defaultArrowCursor.CursorImage, 0, 0);
				}
			}
			// TryAdd fails for an ID already present, so the remove-and-add pair replaces the old
			// entry.
			if (!cursorCache.TryAdd(nID, cachedCursor))
			{
				// cursorCache already contains something for this index nID -> delete and add again (should replace)
				cursorCache.Remove(nID);
				cursorCache.Add(nID, cachedCursor);
			}
			// Redefining the current shape re-applies it and pushes its images and hot spot to the
			// surface, so the pointer updates without a new SetCurrentCursor call.
			if (currentCursorShape == nID)
			{
				SetCursor(nID);
				
				if (rcSurface != null)
				{
					rcSurface.SetPointer(CurrentPointerPosition, false, cachedCursor.MaskImage, cachedCursor.CursorImage,
						cachedCursor.HotX, cachedCursor.HotY);
				}
			}
		}
		
		public void SetCurrentCursor(int ShapeID)
		{
			DoSetCursor(ShapeID);
		}
		
		public void MoveCursor(int X, int Y, bool FlagSameAsMaster)
		{
			DoMoveCursor(X, Y, FlagSameAsMaster);
		}
		
		public void Render()
		{
		}
		
		/// <summary>
		/// Only 4 bytes per pixel is accepted, with rows of Width*4 bytes, e.g. 7,680 bytes for a
		/// 1920-wide screen. Any other depth throws before the previous context is replaced.
		/// </summary>
		public void SetGraphicsMode(int Width, int Height, int BytesPerPixel)
		{
			PrxLogger.AddEntry((GetType()).Name, PrxLogger.eMessageType.Info,
				$"Setting graphics mode to (WxH){Width}x{Height}, {BytesPerPixel} bytes per pixel");
			switch (BytesPerPixel)
			{
				case 4:
					context = new CGBitmapContext(null, Width, Height, 8, Width * BytesPerPixel,
						CGColorSpace.CreateDeviceRGB(), CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst);
					rcSurface?.SetOffscreenContext(context);
					return;
				default:
					throw new ApplicationException($"Unsupported bytes per pixel: {BytesPerPixel}");
			}
		}
		
		public void SetTextMode(int Rows, int Columns)
		{
			PrxLogger.AddEntry((GetType()).Name, PrxLogger.eMessageType.Info,
				$"Text mode with the dimensions (WxH){Rows}x{Columns}");
			this.textColumns = Columns;
			this.textRows = Rows;
			var font = UIFont.FromName("Arial", 36);
			// The font size scales with the row count: 90*(Rows/80.0) gives 28.125 points for 25
			// rows. The UIFont is used only for its name.
			this.textFont = new CTFont(font.Name, (nfloat) (90 * (Rows / 80.0)));
			// Get line height
			var attrStr = new NSAttributedString(" ",
				new CTStringAttributes() {Font = textFont});
			using var line = new CTLine(attrStr);
			// Measuring a single space gives the per-character metrics the bitmap size is built
			// from.
			line.GetTypographicBounds(out nfloat ascent, out nfloat descent, out nfloat leading);
			textLineHeight = ascent + descent + leading;
			// The bitmap width is the width of one space times Columns, and the height is the
			// ascent times Rows plus a 12-pixel margin.
			textWidth = (int) (line.GetTypographicBounds(out ascent, out descent, out leading) * Columns);
			textHeight = (int) (ascent * Rows) + 12;
			// Unlike the graphics-mode context, this one has no alpha channel (NoneSkipFirst).
			context = new CGBitmapContext(null, textWidth, textHeight,
				8, textWidth * 4, CGColorSpace.CreateDeviceRGB(), CGImageAlphaInfo.NoneSkipFirst);
			rcSurface?.SetOffscreenContext(context);
		}
		
		/// <summary>
		/// Fills every cell with a solid colour chosen by the low four bits of its attribute, an
		/// index from 0 to 15 into TextModePalette. No glyphs are drawn and the surface is not
		/// notified. ScreenData is read row by row and needs at least textRows*textColumns entries.
		/// </summary>
		public void SetTextScreenData(DOSProtocol.CHARATTR[] ScreenData)
		{
			this.context.ClearRect(new CGRect(0, 0, textWidth, textHeight));
			for (int row = 0; row < textRows; row++)
			{
				for (int column = 0; column < textColumns; column++)
				{
					CGColor color = this.TextModePalette[ScreenData[textColumns*row + column].textattr & 0x0F];
					context.SetFillColor(color);
					// Cell geometry uses integer division: with textWidth 800 and 80 columns,
					// column 3 starts at 30 and every cell is 10 wide.
					context.FillRect(new CGRect(column * textWidth / textColumns, row * textHeight / textRows, textWidth / textColumns, textHeight / textRows));
				}
			}
		}
		
		public void DisableRender()
		{
			renderEnabled = false;
		}
		
		public void EnableRender()
		{
			renderEnabled = true;
		}
		
		/// <summary>
		/// For 24-bit cursor data held in 4-byte pixels, sets the fourth byte of each pixel in the
		/// range to 255. The loop steps by 4, so Length is expected to cover whole pixels. Other
		/// depths are left unchanged.
		/// </summary>
		private void AdjustColorCursorData(byte BitsPerPixel, ref byte[] Data, int Offset, int Length)
		{
			if (BitsPerPixel == 24)
			{
				for (int i = 0; i < Length; i += 4)
				{
					Data[Offset + i + 3] = 255;
				}
			}
		}
		
		public void SetCaretPosition(SSP2007Protocol.RECT caretRect)
		{
		}
		
		public void MoveRect(SSP2007Protocol.POINT from, SSP2007Protocol.RECT to)
		{
			
		}
		
		/// <summary>
		/// UIKit calls must run on the main thread, hence InvokeOnMainThread. Nothing happens if
		/// the controller is not a RemoteControlScreen.
		/// </summary>
		void PrxGraphicsDisplay.ScreenComplete()
		{
			// The view takes the size of the host's screen
			controller.InvokeOnMainThread(() => (controller as RemoteControlScreen)?.SetContentSize(Width, Height));
		}
		
		// Cursor cache entry
		private class CursorCacheEntry
		{
			// IsAlphaBlended value
			bool isAlphaCursor;
			
			// Cursor version
			int cursorVersion;
			
			// Hot point
			int hotSpotX;
			int hotSpotY;
			
			// cache the images
			CGImage cursorImageNoMask;
			CGImage maskImage;
			
			// Data providers
			CGDataProvider cursorImageProvider;
			CGDataProvider maskImageProvider;
			
			// Constructor
			public CursorCacheEntry(SSP2007Protocol.CURSORSHAPE16 Shape, bool IsAlpha, int Version)
			{
				IsAlphaCursor = IsAlpha;
				CursorVersion = Version;
				
				HotX = Shape.hotspot.x;
				HotY = Shape.hotspot.y;
				if (Shape.data != null)
				{
					// Joins the scan lines in order into one buffer: the first pass totals their
					// lengths and the second copies each one at the running offset.
					int size = 0;
					foreach (var scan in Shape.data)
					{
						size += scan.Length;
					}
					var bitmapData = new byte[size];
					var pos = 0;
					foreach (var scan in Shape.data)
					{
						scan.CopyTo(bitmapData, pos);
						pos += scan.Length;
					}
					cursorImageProvider = new CGDataProvider(bitmapData, 0, bitmapData.Length);
					// Rows are Shape.Width*(BitsPerPixel/8) bytes. Alpha cursors are read as
					// premultiplied little-endian BGRA in RGB space, and the others as device
					// grey.
					cursorImageNoMask = new CGImage(Shape.Width, Shape.Height, 8, Shape.BitsPerPixel, Shape.Width * (Shape.BitsPerPixel / 8), IsAlpha ? CGColorSpace.CreateDeviceRGB() : CGColorSpace.CreateDeviceGray(), IsAlpha ? (CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst) : (CGBitmapFlags.ByteOrderDefault | CGBitmapFlags.PremultipliedFirst), cursorImageProvider, null, IsAlpha, CGColorRenderingIntent.Default);
				}
				if (Shape.mask != null)
				{
					var baseMask = Shape.mask;
					// The mask has 1 bit per pixel, so each row is Width/8 bytes and Width is
					// expected to be a multiple of 8; a 32x32 mask takes 128 bytes.
					byte[] mask = new byte[Shape.Height * Shape.Width / 8];
					for (int y = Shape.Height - 1; y >= 0; y--)
					{
						// Rows are written in reverse order, which flips the mask vertically: for
						// a 32x32 mask, source row 0 lands at byte 31*4 = 124.
						Array.Copy(baseMask[y], 0, mask, (Shape.Height - 1 - y) * Shape.Width / 8, baseMask[y].Length);
					}
					maskImageProvider = new CGDataProvider(mask, 0, mask.Length);
					maskImage = new CGImage(Shape.Width, Shape.Height, 1, 1, Shape.Width / 8, CGColorSpace.CreateDeviceGray(), CGImageAlphaInfo.None, maskImageProvider, null, false, CGColorRenderingIntent.Default);
				}
				
				Task.Run(GenerateCursorImage);
			}
			
			public bool IsAlphaCursor
			{
				get => isAlphaCursor;
				protected set => isAlphaCursor = value;
			}
			
			public int CursorVersion
			{
				get => cursorVersion;
				protected set => cursorVersion = value;
			}
			
			public int HotX
			{
				get => hotSpotX;
				protected set => hotSpotX = value;
			}
			
			public int HotY
			{
				get => hotSpotY;
				protected set => hotSpotY = value;
			}
			
			public CGImage CursorImage => cursorImageNoMask;

			public CGImage MaskImage => maskImage;
		
			// Generate cursor image in background thread
			void GenerateCursorImage()
			{
				
			}			
		}
	}
}
