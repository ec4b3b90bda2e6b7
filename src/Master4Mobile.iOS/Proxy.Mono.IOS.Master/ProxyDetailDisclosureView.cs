/*
 * A small gray bar holding an info button with a disclosure arrow image over it. Its size comes
 * from the DisclosureArrow.png image, and a tap raises Tapped and then swaps the arrow to
 * DisclosureArrow2.png.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using ObjCRuntime;

namespace Proxy.Mono.IOS.Master
	{
	/// <summary>
	/// UIView that contains the Proxy detail disclosure button.
	/// </summary>
	public class ProxyDetailDisclosureView : UIView
		{
		/// <summary>
		/// Occurs when the detail disclosure button is tapped.
		/// </summary>
		public event EventHandler Tapped;

		UIButton detailButton;
		UIImageView arrow;

		public ProxyDetailDisclosureView () : base ()
			{
			AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
			BackgroundColor = UIColor.Gray;
			UIImage image = UIImage.FromBundle ("DisclosureArrow.png");
			// With a 10x10 image, the view is 30 by 13, the button is 30 by 10 starting 3 points
			// lower, and the arrow starts 18 points in and is 14 wide.
			nfloat width = image.Size.Width + 20.0f;
			nfloat height = image.Size.Height + 3.0f;
			Frame = new CGRect (Frame.Left, Frame.Top, width, height);

			var buttonrect = new CGRect (Frame.Left, Frame.Top + 3.0f, width, height - 3.0f);
			detailButton = new UIButton (UIButtonType.InfoLight);
			detailButton.Frame = buttonrect;
			detailButton.ContentEdgeInsets = new UIEdgeInsets (-12, 0, -12, -16);
			detailButton.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin;
			// The handler uses arrow, which is assigned only further down, but it runs only on a
			// tap after the constructor has finished, so arrow is set by then.
			detailButton.TouchUpInside += (object sender, EventArgs e) =>
				{
				if (Tapped != null)
					Tapped (sender, e);
				UIImage tappedImage = UIImage.FromBundle ("DisclosureArrow2.png");
				arrow.Image = tappedImage;
				};
			AddSubview (detailButton);
			arrow = new UIImageView (image);
			arrow.Frame = new CGRect (Frame.Left + 18.0f, Frame.Top, width - 16.0f, height);
			arrow.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin;
			arrow.ContentMode = UIViewContentMode.Center;
			AddSubview (arrow);
			}
		}
	}
