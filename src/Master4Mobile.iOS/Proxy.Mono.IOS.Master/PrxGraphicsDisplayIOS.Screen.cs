using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	public partial class PrxGraphicsDisplayIOS
	{
		// The layers that show the host's screen, on the view they fill.
		public class DisplayScreen
		{
			private readonly List<CALayer> layers = new List<CALayer>();
			private UIView view;

			/// <summary>
			/// Layers added before a view exists are kept and shown by SetView. Layers added
			/// afterwards are shown at once.
			/// </summary>
			public void AddLayer(CALayer Layer)
			{
				layers.Add(Layer);
				if (view != null)
					Show(Layer);
			}

			internal void SetView(UIView View)
			{
				view = View;
				foreach (var layer in layers)
					Show(layer);
			}

			private void Show(CALayer Layer)
			{
				// The frame is taken from the view's bounds at this moment only.
				Layer.Frame = view.Bounds;
				view.Layer.AddSublayer(Layer);
			}
		}

		public DisplayScreen Screen { get; } = new DisplayScreen();

		// Size of the host's screen, in host pixels.
		public int Width => context == null ? 0 : (int)context.Width;

		public int Height => context == null ? 0 : (int)context.Height;

		// The zoom of the view showing the host's screen (its content is one point a host pixel).
		public double Scale { get; set; } = 1.0;

		public void AddRenderSurface(IRemoteControlSurface Surface)
		{
			rcSurface = Surface;
			// If a mode is already set, the surface gets the context now. Otherwise it gets it
			// when the mode is set.
			if (context != null)
				Surface.SetOffscreenContext(context);
		}

		public void SetFullScreen(UIView View)
		{
			Screen.SetView(View);
		}

		// The 16 colours of the text mode (CGA/DOS).
		private static CGColor[] CreateTextModePalette()
		{
			int[] rgb = { 0x000000, 0x0000AA, 0x00AA00, 0x00AAAA, 0xAA0000, 0xAA00AA, 0xAA5500, 0xAAAAAA,
				0x555555, 0x5555FF, 0x55FF55, 0x55FFFF, 0xFF5555, 0xFF55FF, 0xFFFF55, 0xFFFFFF };
			// Splits 0xRRGGBB into channels from 0 to 1. For example, 0xAA5500 gives 170/255,
			// 85/255 and 0.
			return Array.ConvertAll(rgb, c => new CGColor((c >> 16) / 255f, ((c >> 8) & 0xFF) / 255f, (c & 0xFF) / 255f, 1f));
		}

		private void SetCursor(int ShapeID)
		{
			currentCursorShape = ShapeID;
		}

		private void DoSetCursor(int ShapeID)
		{
			// An unknown shape ID is ignored and the current shape is kept.
			if (!cursorCache.TryGetValue(ShapeID, out var cursor))
				return;
			SetCursor(ShapeID);
			rcSurface?.SetPointer(currentCursorPosition, false, cursor.MaskImage, cursor.CursorImage, cursor.HotX, cursor.HotY);
		}

		private void DoMoveCursor(int X, int Y, bool FlagSameAsMaster)
		{
			currentCursorPosition = new CGPoint(X, Y);
			// The position is stored even when there is no surface or cached shape, so a later
			// shape change draws at it.
			if (rcSurface != null && cursorCache.TryGetValue(currentCursorShape, out var cursor))
				rcSurface.SetPointer(currentCursorPosition, FlagSameAsMaster, cursor.MaskImage, cursor.CursorImage, cursor.HotX, cursor.HotY);
		}
	}
}
