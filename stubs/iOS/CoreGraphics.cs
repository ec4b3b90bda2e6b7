// Stand-in for iOS (CoreGraphics): geometry, colours, images and bitmap contexts with real pixels,
// drawn through SkiaSharp. Contexts use the top-left origin of UIKit's flipped drawing.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace CoreGraphics
{
	public struct CGPoint
	{
		public nfloat X;
		public nfloat Y;

		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }

		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }

		public static CGPoint Empty => default;

		public override string ToString() => $"{{X={X}, Y={Y}}}";
	}

	public struct CGSize
	{
		public nfloat Width;
		public nfloat Height;

		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }

		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }

		public static CGSize Empty => default;
	}

	public struct CGRect
	{
		public CGPoint Location;
		public CGSize Size;

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }

		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }

		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }

		public nfloat X { get => Location.X; set => Location.X = value; }

		public nfloat Y { get => Location.Y; set => Location.Y = value; }

		public nfloat Width { get => Size.Width; set => Size.Width = value; }

		public nfloat Height { get => Size.Height; set => Size.Height = value; }

		public nfloat Left => X;

		public nfloat Top => Y;

		public nfloat Right => X + Width;

		public nfloat Bottom => Y + Height;

		internal SKRect ToSK() => new SKRect((float)X, (float)Y, (float)Right, (float)Bottom);

		public override string ToString() => $"{{X={X}, Y={Y}, Width={Width}, Height={Height}}}";
	}

	public class CGColor : IDisposable
	{
		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Components = new[] { red, green, blue, alpha };
		}

		public nfloat[] Components { get; }

		internal SKColor ToSK() => new SKColor(Byte(Components[0]), Byte(Components[1]), Byte(Components[2]), Byte(Components[3]));

		static byte Byte(nfloat value) => (byte)Math.Round(Math.Clamp((double)value, 0, 1) * 255);

		public void Dispose() { }
	}

	public class CGColorSpace : IDisposable
	{
		public static CGColorSpace CreateDeviceRGB() => new CGColorSpace();

		/// <summary>
		/// Gives the same object as CreateDeviceRGB, so gray content still goes into a 32-bit
		/// colour bitmap.
		/// </summary>
		public static CGColorSpace CreateDeviceGray() => new CGColorSpace();

		public void Dispose() { }
	}

	public class CGDataProvider : IDisposable
	{
		readonly byte[] data;
		readonly IntPtr pointer;
		readonly int size;

		public CGDataProvider(byte[] buffer, int offset, int count)
		{
			data = new byte[count];
			Array.Copy(buffer, offset, data, 0, count);
			size = count;
		}

		public CGDataProvider(IntPtr memory, int size)
		{
			pointer = memory;
			this.size = size;
		}

		public byte[] CopyData()
		{
			if (data != null)
				return (byte[])data.Clone();
			var copy = new byte[size];
			Marshal.Copy(pointer, copy, 0, size);
			return copy;
		}

		public void Dispose() { }
	}

	public enum CGColorRenderingIntent
	{
		Default
	}

	public enum CGImageAlphaInfo : uint
	{
		None,
		PremultipliedFirst = 2,
		Last,
		First,
		NoneSkipLast,
		NoneSkipFirst
	}

	[Flags]
	public enum CGBitmapFlags : uint
	{
		PremultipliedFirst = 2,
		NoneSkipFirst = 6,
		AlphaInfoMask = 0x1F,
		ByteOrderMask = 0x7000,
		ByteOrderDefault = 0,
		ByteOrder32Little = 0x2000
	}

	public class CGImage : IDisposable
	{
		internal readonly SKBitmap Bitmap;

		internal CGImage(SKBitmap bitmap) { Bitmap = bitmap; }

		public CGImage(int width, int height, int bitsPerComponent, int bitsPerPixel, int bytesPerRow, CGColorSpace colorSpace,
			CGImageAlphaInfo alphaInfo, CGDataProvider provider, nfloat[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
			: this(width, height, bitsPerComponent, bitsPerPixel, bytesPerRow, colorSpace, (CGBitmapFlags)alphaInfo, provider, decode, shouldInterpolate, intent)
		{
		}

		public CGImage(int width, int height, int bitsPerComponent, int bitsPerPixel, int bytesPerRow, CGColorSpace colorSpace,
			CGBitmapFlags bitmapInfo, CGDataProvider provider, nfloat[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
		{
			Bitmap = Decode(width, height, bitsPerComponent, bitsPerPixel, bytesPerRow, bitmapInfo, provider.CopyData());
		}

		public static CGImage FromJPEG(CGDataProvider provider, nfloat[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
		{
			var bitmap = SKBitmap.Decode(provider.CopyData());
			return bitmap == null ? null : new CGImage(bitmap.Copy(SKColorType.Bgra8888));
		}

		public nint Width => Bitmap.Width;

		public nint Height => Bitmap.Height;

		// Reads raw pixels of the given layout into a BGRA bitmap.
		static SKBitmap Decode(int width, int height, int bitsPerComponent, int bitsPerPixel, int bytesPerRow, CGBitmapFlags info, byte[] data)
		{
			var alpha = (CGImageAlphaInfo)(info & CGBitmapFlags.AlphaInfoMask);
			var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888,
				alpha == CGImageAlphaInfo.First || alpha == CGImageAlphaInfo.Last ? SKAlphaType.Unpremul : SKAlphaType.Premul));
			var pixels = new byte[width * height * 4];
			bool little = (info & CGBitmapFlags.ByteOrderMask) == CGBitmapFlags.ByteOrder32Little;
			bool alphaFirst = alpha == CGImageAlphaInfo.PremultipliedFirst || alpha == CGImageAlphaInfo.First || alpha == CGImageAlphaInfo.NoneSkipFirst;
			bool hasAlpha = alpha != CGImageAlphaInfo.None && alpha != CGImageAlphaInfo.NoneSkipFirst && alpha != CGImageAlphaInfo.NoneSkipLast;
			// byte offsets of R, G, B, A inside a 32-bit pixel
			int[] order = alphaFirst ? (little ? new[] { 2, 1, 0, 3 } : new[] { 1, 2, 3, 0 }) : (little ? new[] { 3, 2, 1, 0 } : new[] { 0, 1, 2, 3 });
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int o = (y * width + x) * 4;
					int row = y * bytesPerRow;
					byte r, g, b, a = 255;
					if (bitsPerPixel >= 24)
					{
						int p = row + x * (bitsPerPixel / 8);
						if (p + 3 >= data.Length && bitsPerPixel == 32)
							continue;
						r = data[p + order[0]]; g = data[p + order[1]]; b = data[p + order[2]];
						if (bitsPerPixel == 32 && hasAlpha)
							a = data[p + order[3]];
					}
					else if (bitsPerPixel == 8)
						r = g = b = row + x < data.Length ? data[row + x] : (byte)0;
					else
					{
						int p = row + x / 8;
						r = g = b = p < data.Length && (data[p] & (0x80 >> (x % 8))) != 0 ? (byte)255 : (byte)0;
					}
					pixels[o] = b; pixels[o + 1] = g; pixels[o + 2] = r; pixels[o + 3] = a;
				}
			Marshal.Copy(pixels, 0, bitmap.GetPixels(), pixels.Length);
			return bitmap;
		}

		public void Dispose() { }
	}

	public class CGContext : IDisposable
	{
		protected SKCanvas canvas;
		SKColor fill = SKColors.Black;
		SKColor stroke = SKColors.Black;
		float lineWidth = 1;
		SKPath path = new SKPath();
		readonly Stack<(SKColor, SKColor, float)> states = new Stack<(SKColor, SKColor, float)>();

		protected CGContext() { }

		// The graphics state: clip and transform (the canvas's) and the colours and line width.
		public void SaveState()
		{
			canvas.Save();
			states.Push((fill, stroke, lineWidth));
		}

		public void RestoreState()
		{
			canvas.Restore();
			(fill, stroke, lineWidth) = states.Pop();
		}

		public void ScaleCTM(nfloat sx, nfloat sy) => canvas.Scale((float)sx, (float)sy);

		public void DrawImage(CGRect rect, CGImage image)
		{
			if (image != null)
				canvas.DrawBitmap(image.Bitmap, rect.ToSK());
		}

		public void ClearRect(CGRect rect)
		{
			using var paint = new SKPaint { BlendMode = SKBlendMode.Clear };
			canvas.DrawRect(rect.ToSK(), paint);
		}

		public void ClipToRect(CGRect rect) => canvas.ClipRect(rect.ToSK());

		public void SetFillColor(CGColor color) => fill = color.ToSK();

		public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => fill = new CGColor(red, green, blue, alpha).ToSK();

		public void SetStrokeColor(CGColor color) => stroke = color.ToSK();

		public void SetStrokeColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => stroke = new CGColor(red, green, blue, alpha).ToSK();

		public void SetLineWidth(nfloat width) => lineWidth = (float)width;

		public void FillRect(CGRect rect)
		{
			// Src replaces the pixels under the rect, so a translucent fill does not blend;
			// CGContext.FillRect in iOS blends it over what is there.
			using var paint = new SKPaint { Color = fill, BlendMode = SKBlendMode.Src };
			canvas.DrawRect(rect.ToSK(), paint);
		}

		public void StrokeRect(CGRect rect)
		{
			using var paint = new SKPaint { Color = stroke, Style = SKPaintStyle.Stroke, StrokeWidth = lineWidth };
			canvas.DrawRect(rect.ToSK(), paint);
		}

		public void FillEllipseInRect(CGRect rect)
		{
			using var paint = new SKPaint { Color = fill };
			canvas.DrawOval(rect.ToSK(), paint);
		}

		public void AddEllipseInRect(CGRect rect) => path.AddOval(rect.ToSK());

		public void StrokePath()
		{
			using var paint = new SKPaint { Color = stroke, Style = SKPaintStyle.Stroke, StrokeWidth = lineWidth };
			canvas.DrawPath(path, paint);
			path = new SKPath();
		}

		public void Dispose()
		{
			canvas.Flush();
		}
	}

	public class CGBitmapContext : CGContext
	{
		readonly SKBitmap bitmap;

		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
		{
			// The data buffer, bits per component, bytes per row, colour space and bitmap info are
			// all ignored. The context always draws into its own premultiplied 32-bit BGRA bitmap,
			// whereas iOS draws into a given buffer in the layout asked for.
			bitmap = new SKBitmap(new SKImageInfo((int)width, (int)height, SKColorType.Bgra8888, SKAlphaType.Premul));
			bitmap.Erase(SKColors.Transparent);
			canvas = new SKCanvas(bitmap);
		}

		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
			: this(data, width, height, bitsPerComponent, bytesPerRow, colorSpace, (CGBitmapFlags)bitmapInfo)
		{
		}

		public nint Width => bitmap.Width;

		public nint Height => bitmap.Height;

		public nint BitsPerPixel => 32;

		public IntPtr Data
		{
			get
			{
				canvas.Flush();
				return bitmap.GetPixels();
			}
		}

		public CGImage ToImage()
		{
			canvas.Flush();
			return new CGImage(bitmap.Copy());
		}
	}
}
