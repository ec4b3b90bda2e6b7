/*
 * Draws a touch marker: the view's background over its whole bounds and, while showCircle is on
 * and an active area is set, an ellipse in that area in IndicatorColor.
 */
#nullable enable

using UIKit;
using CoreGraphics;

namespace Proxy.Mono.IOS.Master
{
    public partial class TouchIndicatorView : UIView
    {
        public override void Draw(CGRect rect)
        {
            CGContext context = UIGraphics.GetCurrentContext();
            context.SetFillColor(this.BackgroundColor.CGColor);
            context.FillRect(this.Bounds);

            if ((showCircle == true) && (activeArea != null))
            {
                // The ellipse is filled only when the activated and deactivated radii differ; the
                // outline is stroked in either case.
                if (ActivatedRadius != DeactivatedRadius)
                {
                    context.SetFillColor(this.IndicatorColor.CGColor);
                    context.FillEllipseInRect(activeArea.Value);
                }

                context.SetLineWidth(LineWidth);
                context.SetStrokeColor(this.IndicatorColor.CGColor);
                context.AddEllipseInRect(activeArea.Value);
                context.StrokePath();
            }
        }
    }
}
