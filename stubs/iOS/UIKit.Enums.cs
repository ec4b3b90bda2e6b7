// Stand-in for iOS (UIKit): the enumerations and small value types of the .NET iOS API that the project calls.
using System;

namespace UIKit
{
	[Flags]
	public enum UIViewAutoresizing : ulong
	{
		FlexibleLeftMargin = 1,
		FlexibleWidth = 2,
		FlexibleRightMargin = 4,
		FlexibleTopMargin = 8,
		FlexibleBottomMargin = 32
	}

	[Flags]
	public enum UIControlState : ulong
	{
		Normal = 0,
		Highlighted = 1,
		Disabled = 2,
		Selected = 4
	}

	[Flags]
	public enum UIControlEvent : ulong
	{
		TouchDown = 1,
		TouchUpInside = 64,
		TouchUpOutside = 128,
		TouchCancel = 256,
		ValueChanged = 4096
	}

	public enum UIButtonType { Custom, InfoLight = 3 }

	public enum UILineBreakMode { WordWrap, Clip = 2 }

	public enum UITextAlignment { Center = 1 }

	public enum UITextFieldViewMode { Always = 3 }

	public enum UITextBorderStyle { RoundedRect = 3 }

	public enum UITextAutocorrectionType { No = 1 }

	public enum UITextAutocapitalizationType { None }

	public enum UIDeviceOrientation { Unknown, Portrait, LandscapeLeft = 3, LandscapeRight }

	public enum UIInterfaceOrientation { LandscapeLeft = 4 }

	[Flags]
	public enum UIInterfaceOrientationMask : ulong
	{
		Portrait = 2,
		LandscapeLeft = 16,
		LandscapeRight = 8,
		PortraitUpsideDown = 4,
		All = Portrait | LandscapeLeft | LandscapeRight | PortraitUpsideDown
	}

	public enum UIAlertActionStyle { Default, Cancel, Destructive }

	public enum UIAlertControllerStyle { ActionSheet, Alert }

	public enum UIBarButtonSystemItem { Done, Edit = 2 }

	public enum UIGestureRecognizerState { Began = 1, Changed, Ended, Cancelled }

	public enum UITableViewRowAnimation { Fade }

	public enum UITableViewCellEditingStyle { Delete = 1 }

	public enum UIViewContentMode { Center = 4 }

	[Flags]
	public enum UIKeyModifierFlags : long
	{
		Shift = 1 << 17,
		Control = 1 << 18,
		Alternate = 1 << 19,
		Command = 1 << 20
	}

	public struct UIEdgeInsets
	{
		/// <summary>
		/// Keeps none of its four arguments, unlike UIKit's UIEdgeInsets, which stores them as Top,
		/// Left, Bottom and Right.
		/// </summary>
		public UIEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right) { }
	}
}
