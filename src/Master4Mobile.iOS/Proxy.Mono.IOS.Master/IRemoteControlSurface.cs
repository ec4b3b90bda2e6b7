/*
 * Contract for a view that draws a remote screen. It takes an offscreen bitmap, redraws the
 * changed regions, and shows, tracks or clears a pointer with its cursor image and hot spot.
 */
using System.Collections.Generic;
using CoreGraphics;

namespace Proxy.Mono.IOS.Master
{
    public interface IRemoteControlSurface
    {
        void SetOffscreenContext(CGBitmapContext OffscreenContext);

        void SetPointer(CGPoint NewPointerPosition, bool FlagSameAsMaster, CGImage CursorImage, CGImage MaskImage, int HotX, int HotY);

        CGPoint CurrentPointerPosition{get;}

        void ClearPointer();

        void RenderDisplay(List<CGRect> ChangedRegions);
    }
}
