// Stand-in for iOS (UIKit): the enumerations and small value types of the .NET iOS API that the project calls.
using System;

namespace UIKit
{
	[Flags]
	public enum UIViewAutoresizing : ulong
	{
		None = 0,
		FlexibleLeftMargin = 1,
		FlexibleWidth = 2,
		FlexibleRightMargin = 4,
		FlexibleTopMargin = 8,
		FlexibleHeight = 16,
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

	public enum UIButtonType { Custom, System, DetailDisclosure, InfoLight, InfoDark, ContactAdd }

	public enum UILineBreakMode { WordWrap, CharacterWrap, Clip, HeadTruncation, TailTruncation, MiddleTruncation }

	public enum UITextAlignment { Left, Center, Right, Justified, Natural }

	public enum UITextFieldViewMode { Never, WhileEditing, UnlessEditing, Always }

	public enum UITextBorderStyle { None, Line, Bezel, RoundedRect }

	public enum UITextAutocorrectionType { Default, No, Yes }

	public enum UITextAutocapitalizationType { None, Words, Sentences, AllCharacters }

	public enum UIDeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum UIInterfaceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeRight, LandscapeLeft }

	[Flags]
	public enum UIInterfaceOrientationMask : ulong
	{
		Portrait = 2,
		LandscapeLeft = 16,
		LandscapeRight = 8,
		PortraitUpsideDown = 4,
		Landscape = LandscapeLeft | LandscapeRight,
		All = Portrait | LandscapeLeft | LandscapeRight | PortraitUpsideDown
	}

	public enum UIAlertActionStyle { Default, Cancel, Destructive }

	public enum UIAlertControllerStyle { ActionSheet, Alert }

	public enum UIBarButtonSystemItem { Done, Cancel, Edit, Save, Add, FlexibleSpace, FixedSpace, Refresh = 13, Stop = 14 }

	public enum UIGestureRecognizerState { Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

	public enum UITableViewRowAnimation { Fade, Right, Left, Top, Bottom, None, Middle, Automatic = 100 }

	public enum UITableViewCellEditingStyle { None, Delete, Insert }

	public enum UIViewContentMode { ScaleToFill, ScaleAspectFit, ScaleAspectFill, Redraw, Center }

	[Flags]
	public enum UIKeyModifierFlags : long
	{
		AlphaShift = 1 << 16,
		Shift = 1 << 17,
		Control = 1 << 18,
		Alternate = 1 << 19,
		Command = 1 << 20,
		NumericPad = 1 << 21
	}

	public struct UIEdgeInsets
	{
		public nfloat Top;
		public nfloat Left;
		public nfloat Bottom;
		public nfloat Right;

		public UIEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

	}
}
