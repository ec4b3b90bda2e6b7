// Stand-in for iOS (CoreAnimation): layers that keep their geometry and sublayers and draw into a
// bitmap context when they are displayed.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	/// <summary>
	/// LayoutIfNeeded does nothing here; in iOS it lays out the layer's sublayers at once when a
	/// layout is pending.
	/// </summary>
	public class CALayer : NSObject
	{
		readonly List<CALayer> sublayers = new List<CALayer>();

		public CGRect Frame { get; set; }

		public CGRect Bounds { get => new CGRect(CGPoint.Empty, Frame.Size); set => Frame = new CGRect(Frame.Location, value.Size); }

		// The layer's centre in its superlayer (the anchor point is the middle): moving it moves the frame.
		public CGPoint Position
		{
			get => new CGPoint(Frame.X + Frame.Width / 2, Frame.Y + Frame.Height / 2);
			set => Frame = new CGRect(value.X - Frame.Width / 2, value.Y - Frame.Height / 2, Frame.Width, Frame.Height);
		}

		public nfloat CornerRadius { get; set; }

		public CGColor BorderColor { get; set; }

		public nfloat BorderWidth { get; set; }

		public CGColor BackgroundColor { get; set; }

		public float Opacity { get; set; } = 1;

		public bool NeedsDisplay { get; private set; }

		public void AddSublayer(CALayer layer)
		{
			sublayers.Add(layer);
		}

		public void SetNeedsDisplayInRect(CGRect rect) => NeedsDisplay = true;

		public void LayoutIfNeeded() { }

		public virtual void DrawInContext(CGContext ctx) { }

		// What the layer drew when it was last displayed.
		public CGImage Contents { get; set; }

		// iOS's display pass: a layer that needs display draws into a bitmap context of its bounds, kept as its
		// contents; then its sublayers.
		internal void DisplayIfNeeded()
		{
			if (NeedsDisplay)
				Contents = Draw(Bounds, DrawInContext);
			NeedsDisplay = false;
			foreach (var sublayer in sublayers)
				sublayer.DisplayIfNeeded();
		}

		internal static CGImage Draw(CGRect bounds, Action<CGContext> draw)
		{
			if (bounds.Width < 1 || bounds.Height < 1)
				return null;
			using var context = new CGBitmapContext(null, (nint)bounds.Width, (nint)bounds.Height, 8, (nint)bounds.Width * 4, CGColorSpace.CreateDeviceRGB(),
				CGBitmapFlags.PremultipliedFirst | CGBitmapFlags.ByteOrder32Little);
			draw(context);
			return context.ToImage();
		}
	}
}
