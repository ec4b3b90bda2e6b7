/*
 * A UITextFieldDelegate subclass exposing ShouldReturnEvent, whose handlers receive the text field
 * and return a bool.
 */
using System;
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master;

[Register("TextFieldDelegateRestrictToNumeric", true)]
public class TextFieldDelegateRestrictToNumeric : UITextFieldDelegate
{
	public delegate bool ShouldReturnHandler(UITextField TextField);

	public event ShouldReturnHandler ShouldReturnEvent;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TextFieldDelegateRestrictToNumeric()
	{
	}
}
