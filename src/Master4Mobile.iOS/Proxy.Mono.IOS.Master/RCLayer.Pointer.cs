using CoreAnimation;
using CoreGraphics;
using Proxy.Mono.ClientSDK.PrxRC;

namespace Proxy.Mono.IOS.Master
{
    public partial class RCLayer
    {
        private PrxGraphicsDisplayIOS display;

        public PrxGraphicsDisplayIOS Display
        {
            set => display = value;
        }

        public OutboundManager OutboundManager { get; set; }

        public bool PlaybackMode { get; set; }

        public double PlaybackPosition { get; set; }

        public double SessionLength { get; set; }

        public PlaybackStateEnum PlaybackState { get; set; }

        public bool HasPointer { get; private set; }

        // The layer of the user's pointer (trackpad mode), moved over the host's screen.
        public CALayer PointerLayer { get; } = new CALayer();

        // Where the user's pointer is, in view points.
        public CGPoint MousePointerLocation => PointerLayer.Position;

        /// <summary>
        /// Each property maps the pointer layer's position again on every read.
        /// </summary>
        public double MousePointerX => MapMouseCoordinateToRemote(MousePointerLocation).x;

        public double MousePointerY => MapMouseCoordinateToRemote(MousePointerLocation).y;

        public void MoveToPoint(CGPoint Location)
        {
            PointerLayer.Position = Location;
        }

        // A point of the view in host pixels.
        public SSP2007Protocol.POINT MapTouchCoordinateToRemote(CGPoint Location)
        {
            // Before a context exists, or while the layer has no size, the point passes through
            // unscaled.
            if (offscreen == null || Frame.Width == 0 || Frame.Height == 0)
                return new SSP2007Protocol.POINT((int)Location.X, (int)Location.Y);
            // Each axis is scaled by host size over layer size and truncated. For example, 512 on
            // a 1024-point layer over a 2048-pixel host gives 1024.
            return new SSP2007Protocol.POINT((int)(Location.X * offscreen.Width / Frame.Width), (int)(Location.Y * offscreen.Height / Frame.Height));
        }

        public SSP2007Protocol.POINT MapMouseCoordinateToRemote(CGPoint Location) => MapTouchCoordinateToRemote(Location);

        public void ClearToBlack()
        {
            offscreen?.SetFillColor(0, 0, 0, 1);
            // With no context nothing is filled, but the layer is still redrawn.
            offscreen?.FillRect(new CGRect(0, 0, offscreen.Width, offscreen.Height));
            InternalRender(Bounds);
        }

        // The host's screen as it is now.
        private CGImage AsImage() => offscreen.ToImage();
    }
}
