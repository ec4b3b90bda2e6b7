using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master;

[Register("TextFieldDelegateRestrictToNumeric", true)]
public class TextFieldDelegateRestrictToNumeric : UITextFieldDelegate
{
	public delegate bool ShouldReturnHandler(UITextField TextField);

	private ShouldReturnHandler shouldReturnEvent;

	public event ShouldReturnHandler ShouldReturnEvent
	{
		add
		{
			object obj = shouldReturnEvent;
			ShouldReturnHandler shouldReturnHandler;
			do
			{
				shouldReturnHandler = (ShouldReturnHandler)obj;
				ShouldReturnHandler value2 = (ShouldReturnHandler)Delegate.Combine(shouldReturnHandler, value);
				obj = Interlocked.CompareExchange(ref shouldReturnEvent, value2, shouldReturnHandler);
			}
			while (obj != shouldReturnHandler);
		}
		remove
		{
			object obj = shouldReturnEvent;
			ShouldReturnHandler shouldReturnHandler;
			do
			{
				shouldReturnHandler = (ShouldReturnHandler)obj;
				ShouldReturnHandler value2 = (ShouldReturnHandler)Delegate.Remove(shouldReturnHandler, value);
				obj = Interlocked.CompareExchange(ref shouldReturnEvent, value2, shouldReturnHandler);
			}
			while (obj != shouldReturnHandler);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TextFieldDelegateRestrictToNumeric()
	{
	}
}
