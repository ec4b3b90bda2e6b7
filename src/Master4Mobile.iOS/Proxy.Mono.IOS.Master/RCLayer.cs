/*
 * Core Animation layer that shows the remote screen: it draws the shared offscreen bitmap scaled
 * to its own frame and overlays the current pointer image. The display code hands it the bitmap
 * through SetOffscreenContext and reports changed areas in bitmap pixels through RenderDisplay and
 * SetPointer. This layer converts those areas to frame coordinates and invalidates them.
 * SetOffscreenContext must run before any redraw, because the scale factors divide by the bitmap
 * size.
 */
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;

namespace Proxy.Mono.IOS.Master
{
    public partial class RCLayer : CALayer, IRemoteControlSurface
    {
        private bool viewOnlyMode = false;
        private CGImage blackImage;
        private CGBitmapContext offscreen;
        private CGImage cursorImageNoMask;
        private CGImage maskImage;
        private CGPoint pointerHotPoint;
        private CGDataProvider offscreenRawData;

        // ctor
        public RCLayer()
        {
        }

        public bool ViewOnlyMode
        {
            set => viewOnlyMode = value;
        }

        public override void DrawInContext(CGContext context)
        {
            // Scaling the CTM lets everything below be drawn in offscreen pixel coordinates; a
            // 1920-wide bitmap in a 960-point frame gives a factor of 0.5.
            context.ScaleCTM(Frame.Width / offscreen.Width, Frame.Height / offscreen.Height);
            context.DrawImage(new CGRect(0.0f, 0.0f, offscreen.Width, offscreen.Height), AsImage());
            if (viewOnlyMode)
            {
                if (HasPointer)
                {
                    // The mask is drawn first and the cursor image over it. Both are placed at the
                    // pointer position minus its hot spot and sized to the mask.
                    context.DrawImage(new CGRect(CurrentPointerPosition.X - pointerHotPoint.X, CurrentPointerPosition.Y - pointerHotPoint.Y, maskImage.Width, maskImage.Height), maskImage);
                    context.DrawImage(new CGRect(CurrentPointerPosition.X - pointerHotPoint.X, CurrentPointerPosition.Y - pointerHotPoint.Y, maskImage.Width, maskImage.Height), cursorImageNoMask);
                }
                else if (blackImage != null)
                    context.DrawImage(new CGRect(CurrentPointerPosition.X - pointerHotPoint.X, CurrentPointerPosition.Y - pointerHotPoint.Y, blackImage.Width, blackImage.Height), blackImage);
                return;
            }
            if (HasPointer)
            {
                context.DrawImage(new CGRect(CurrentPointerPosition.X - pointerHotPoint.X, CurrentPointerPosition.Y - pointerHotPoint.Y, maskImage.Width, maskImage.Height), maskImage);
                context.DrawImage(new CGRect(CurrentPointerPosition.X - pointerHotPoint.X, CurrentPointerPosition.Y - pointerHotPoint.Y, maskImage.Width, maskImage.Height), cursorImageNoMask);
                return;
            }
            // Without a pointer shape, the 24x24 placeholder is drawn at the pointer position if
            // one was generated.
            if (blackImage == null)
            {
                return;
            }
            context.DrawImage(new CGRect(CurrentPointerPosition.X - pointerHotPoint.X, CurrentPointerPosition.Y - pointerHotPoint.Y, blackImage.Width, blackImage.Height), blackImage);
        }
		
        public void SetOffscreenContext(CGBitmapContext OffscreenContext)
        {
            offscreen = OffscreenContext;
            // Wraps the context's raw buffer. The length is Width*Height*BitsPerPixel/8, e.g.
            // 8,294,400 bytes for a 1920x1080 32-bit bitmap.
            offscreenRawData = new CGDataProvider(offscreen.Data, (int)(offscreen.Width * offscreen.Height * offscreen.BitsPerPixel / 8));
            if (viewOnlyMode)
            {
                GenerateBlackImage();
            }
        }

        public void SetPointer(CGPoint NewPointerPosition, bool FlagSameAsMaster, CGImage MaskImage, CGImage CursorImage, int HotX, int HotY)
        {
            // Images and hot spot are stored before UpdatePosition because it sizes the repaint
            // area from them.
            pointerHotPoint = new CGPoint(HotX, HotY);
            cursorImageNoMask = CursorImage;
            maskImage = MaskImage;
            UpdatePosition(NewPointerPosition, FlagSameAsMaster, HotX, HotY);

            HasPointer = true;
        }

        public void RenderDisplay(List<CGRect> ChangedRegions)
        {
            foreach (var region in ChangedRegions)
            {
                // Each region is scaled from bitmap pixels to frame coordinates: with a 1920-wide
                // bitmap in a 960-wide frame, x 100 width 200 becomes x 50 width 100.
                InternalRender(new CGRect (region.X * Frame.Width / offscreen.Width, region.Y * Frame.Height / offscreen.Height, region.Width * Frame.Width / offscreen.Width, region.Height * Frame.Height / offscreen.Height));
            }
        }
	    
        public void ClearPointer()
        {
            HasPointer = false;
            // Invalidates the area the cursor covered, sized from the last cursor image, so
            // SetPointer must have run at least once.
            RenderDisplay(new List<CGRect> { new CGRect(CurrentPointerPosition.X - pointerHotPoint.X, CurrentPointerPosition.Y - pointerHotPoint.Y, cursorImageNoMask.Width, cursorImageNoMask.Height) });
        }
	    
        private void InternalRender(CGRect Rect)
        {
            // LayoutIfNeeded settles the frame before the rect is marked. SetNeedsDisplayInRect
            // only schedules DrawInContext for the next display pass.
            LayoutIfNeeded();
            SetNeedsDisplayInRect(Rect);
        }

        public CGPoint CurrentPointerPosition { get; private set; }

        private void UpdatePosition(CGPoint NewPointerPosition, bool FlagSameAsMaster, int HotX, int HotY)
        {
            CGRect region;
            // A position of exactly (0,0) is treated as no previous pointer, so only the new
            // cursor rect is repainted.
            if ((CurrentPointerPosition.X == 0) && (CurrentPointerPosition.Y == 0))
            {
            	region = new CGRect(NewPointerPosition.X - HotX, NewPointerPosition.Y - HotY, cursorImageNoMask.Width, cursorImageNoMask.Height);
            }
            else
            {
            	// Otherwise one rect covers both the old and new cursor areas, using the hot spot
            	// already stored. Moving from (100,100) to (110,95) with hot spot (0,0) and a
            	// 32x32 mask gives (100,95,42,37).
            	region = new CGRect(Math.Min(CurrentPointerPosition.X - this.pointerHotPoint.X, NewPointerPosition.X - this.pointerHotPoint.X), Math.Min(CurrentPointerPosition.Y - this.pointerHotPoint.Y, NewPointerPosition.Y - this.pointerHotPoint.Y), Math.Abs(CurrentPointerPosition.X - NewPointerPosition.X) + maskImage.Width, Math.Abs(CurrentPointerPosition.Y - NewPointerPosition.Y) + maskImage.Height);
            }
            
            RenderDisplay(new List<CGRect> { region });
            CurrentPointerPosition = NewPointerPosition;
            // PointerLayer is positioned in frame coordinates, so the bitmap position is scaled by
            // the same ratio RenderDisplay uses.
            var currentScreenSpacePointerPosition = new CGPoint(CurrentPointerPosition.X * Frame.Width / offscreen.Width, CurrentPointerPosition.Y * Frame.Height / offscreen.Height);
            PointerLayer.Position = currentScreenSpacePointerPosition;
        }
	    
        private void GenerateBlackImage()
        {
            // The placeholder is built only while no cursor image has arrived.
            if (cursorImageNoMask != null)
                return;
            // A 24x24 bitmap at 4 bytes per pixel gives 96 bytes per row. The 0.5 inset centres
            // the 1-pixel outline on whole pixels.
            using var bitmap = new CGBitmapContext(null, 24, 24, 8, 96, CGColorSpace.CreateDeviceRGB(), CGBitmapFlags.NoneSkipFirst | CGBitmapFlags.ByteOrder32Little);
            bitmap.SetFillColor(0.0f, 0.0f, 0.0f, 0.5f);
            bitmap.FillRect(new CGRect(0, 0, 24, 24));
            bitmap.SetStrokeColor(0.0f, 0.0f, 0.0f, 1.0f);
            bitmap.StrokeRect(new CGRect(0.5f, 0.5f, 23f, 23f));
            bitmap.SetStrokeColor(1f, 1.0f, 1.0f, 0.5f);
            bitmap.StrokeRect(new CGRect(0.5f, 0.5f, 23f, 23f));
            blackImage = bitmap.ToImage();
        }
    }
}
