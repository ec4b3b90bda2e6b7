// Stand-in for iOS (CoreText): fonts and lines measured through SkiaSharp.
using Foundation;
using SkiaSharp;

namespace CoreText
{
	public class CTFont : NSObject
	{
		public CTFont(string name, nfloat size) { Size = size; }

		public nfloat Size { get; }

		/// <summary>
		/// Measures with SkiaSharp's default typeface and ignores the font name, unlike CoreText,
		/// which loads the named font.
		/// </summary>
		internal SKFont ToSK() => new SKFont(SKTypeface.Default, (float)Size);
	}

	public class CTStringAttributes
	{
		public CTFont Font { get; set; }
	}

	public class CTLine : NSObject
	{
		readonly NSAttributedString text;

		public CTLine(NSAttributedString attrString) { text = attrString; }

		public double GetTypographicBounds(out nfloat ascent, out nfloat descent, out nfloat leading)
		{
			using var font = (text.Attributes?.Font ?? new CTFont("Arial", 12)).ToSK();
			var metrics = font.Metrics;
			ascent = -metrics.Ascent;
			descent = metrics.Descent;
			leading = metrics.Leading;
			return font.MeasureText(text.Value);
		}
	}
}
