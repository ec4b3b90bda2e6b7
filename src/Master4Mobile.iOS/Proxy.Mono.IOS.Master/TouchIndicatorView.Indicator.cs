#nullable enable

using System;
using CoreGraphics;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    // A circle drawn where the user touched.
    public partial class TouchIndicatorView
    {
        private bool showCircle;
        private CGRect? activeArea;

        public nfloat ActivatedRadius { get; set; }

        public nfloat DeactivatedRadius { get; set; }

        public nfloat LineWidth { get; set; } = 2;

        public UIColor IndicatorColor { get; set; } = UIColor.White;

        public CGPoint StartPoint { get; set; }

        public CGPoint EndPoint { get; set; }

        public void Show()
        {
            var radius = ActivatedRadius;
            // A square centred on EndPoint whose side is twice ActivatedRadius. For example,
            // radius 20 at (100, 50) gives x 80, y 30, size 40 by 40.
            activeArea = new CGRect(EndPoint.X - radius, EndPoint.Y - radius, radius * 2, radius * 2);
            showCircle = true;
            Hidden = false;
            SetNeedsDisplay();
        }
    }
}
