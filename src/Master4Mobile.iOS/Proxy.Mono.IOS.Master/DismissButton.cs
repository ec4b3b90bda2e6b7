/*
 * A text button for the keyboard view's dismiss control: it shows Button_NO normally and
 * Button_YES when highlighted or selected, and on each layout sizes itself to its content plus 24
 * by 14 points, keeping its origin.
 */
using System.Runtime.CompilerServices;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master;

[Register("DismissButton", true)]
public class DismissButton : UIButton
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public DismissButton(UIColor buttonTextColor)
	{
		SetTitleColor(buttonTextColor, UIControlState.Normal);
		SetTitle(strings.Button_NO, UIControlState.Normal);
		SetTitle(strings.Button_YES, UIControlState.Highlighted);
		SetTitle(strings.Button_YES, UIControlState.Selected);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LayoutSubviews()
	{
		CGSize intrinsicContentSize = IntrinsicContentSize;
		Frame = new CGRect(Frame.X, Frame.Y, intrinsicContentSize.Width + 24f, intrinsicContentSize.Height + 14f);
		base.LayoutSubviews();
	}
}
