/*
 * A UIButton carrying one key's data for the keyboard view, namely its KeyDefinition, KeyStyle,
 * grid Row and Column, and ToggleState. It draws its own highlight by swapping BackgroundColor on
 * touch down and touch up inside.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Foundation;
using ObjCRuntime;
using UIKit;
using Proxy.NetClient;

namespace Proxy.Mono.IOS.Master;

[Register("KeyButton", true)]
public class KeyButton : UIButton, INativeObject
{
	private Dictionary<UIControlState, UIColor> backgroundColorForState;

	public KeyDefinition Key { get; set; }

	public KeyStyle KeyStyle { get; set; }

	public int Row { get; set; }

	public int Column { get; set; }

	/// <summary>
	/// Keys without a definition fall into group 0.
	/// </summary>
	public int ToggleGroup => Key?.ToggleGroup ?? 0;

	// 0: off, 1: held down (locked), 2: pressed once (sticky)
	public int ToggleState { get; set; }

	/// <summary>
	/// Every constructor runs DoInit so the color map and touch handlers exist however the button
	/// is created.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public KeyButton()
	{
		DoInit();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public KeyButton(UIButtonType Type)
		: base(Type)
	{
		DoInit();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public KeyButton(NativeHandle Handle)
		: base(Handle)
	{
		DoInit();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoInit()
	{
		backgroundColorForState = new Dictionary<UIControlState, UIColor>();
		TouchDown += OnTouchDown;
		TouchUpInside += OnTouchUpInside;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetBackgroundColor(UIColor Color, UIControlState TargetState)
	{
		// Stores the color for the Highlighted setter and sets clearPixel.png as that state's
		// background image.
		backgroundColorForState[TargetState] = Color;
		SetBackgroundImage(UIImage.FromFile("clearPixel.png"), TargetState);
	}

	public override bool Highlighted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Picks the background for the new state: a color stored by SetBackgroundColor, else
			// 40% black when highlighted, else none.
			UIControlState nextState = (value ? UIControlState.Highlighted : UIControlState.Normal);
			if (backgroundColorForState.ContainsKey(nextState))
			{
				BackgroundColor = backgroundColorForState[nextState];
			}
			else if (value)
			{
				BackgroundColor = UIColor.Black.ColorWithAlpha(0.4f);
			}
			else
			{
				BackgroundColor = null;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTouchDown(object sender, EventArgs e)
	{
		// A touch that ends outside the button does not raise TouchUpInside, so OnTouchUpInside
		// does not run for it.
		base.Highlighted = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTouchUpInside(object sender, EventArgs e)
	{
		base.Highlighted = false;
	}
}
