/*
 * Shows a small panel of toggle buttons that let a touch user pick a mouse button (left, right,
 * middle) and a modifier key (Shift, Control, Alt) for the next pointer action. Taps arrive
 * through the nib's actions, which route to ToggleButton or ToggleKey. These select the tapped
 * control and deselect its siblings, so each group behaves like a radio group, except that a
 * second tap on a key turns it off. Callers read the choice with GetState and GetSelectedKeys and
 * reset it with ClearButtons and ClearSelectedKeys.
 */
using System;
using Foundation;
using ObjCRuntime;
using Proxy.NetClient;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	[Register("PointerPopupView")]
	public class PointerPopupView : UIView, IModifierKeyContainer
	{
		Proxy.Mono.ClientSDK.PrxRC.OutboundManager rcOutboundManager;
		KeyMapper keyMapper;
		
		public PointerPopupView()
		{
		}
		
		public PointerPopupView(NativeHandle Handle) : base(Handle)
		{
		}
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			this.DoInit();
		}
		
		private void DoInit()
		{
		}
		
		public Proxy.Mono.ClientSDK.PrxRC.OutboundManager RCOutboundManager
		{
			set => rcOutboundManager = value;
		}
		
		public KeyMapper KeyMapper
		{
			set => keyMapper = value;
		}
		
		public enum MouseButtons
		{
			None,
			Left,
			Right,
			Middle
		}
		
		/// <summary>
		/// The checks run Left, Right, Middle and each overwrites the last, so if several were
		/// selected Middle would beat Right and Right would beat Left; with none selected the
		/// result is None.
		/// </summary>
		public void GetState(out MouseButtons ButtonState)
		{
			ButtonState = MouseButtons.None;
			if (LeftButton.Selected)
			{
				ButtonState = MouseButtons.Left;
			}
			if (RightButton.Selected)
			{
				ButtonState = MouseButtons.Right;
			}
			if (MiddleButton.Selected)
			{
				ButtonState = MouseButtons.Middle;
			}
		}
		
		/// <summary>
		/// Deselects all three mouse buttons and marks each for redraw, so GetState reports None
		/// afterwards.
		/// </summary>
		public void ClearButtons()
		{
			this.LeftButton.Selected = false;
			this.LeftButton.SetNeedsDisplay();
			this.RightButton.Selected = false;
			this.RightButton.SetNeedsDisplay();
			this.MiddleButton.Selected = false;
			this.MiddleButton.SetNeedsDisplay();
		}
		
		// The modifier keys selected, as Windows key codes (VK_SHIFT, VK_CONTROL, VK_MENU).
		public System.Collections.Generic.List<KeyInfo> GetSelectedKeys()
		{
			// Keys are added in Shift, Control, Alt order; when none is selected the result is an
			// empty list, not null.
			var keys = new System.Collections.Generic.List<KeyInfo>();
			if (this.ShiftKey.Selected)
				keys.Add(new KeyInfo { WinKeyCode = 0x10 });
			if (this.ControlKey.Selected)
				keys.Add(new KeyInfo { WinKeyCode = 0x11 });
			if (this.AltKey.Selected)
				keys.Add(new KeyInfo { WinKeyCode = 0x12 });
			return keys;
		}
		
		public void ClearSelectedKeys()
		{
			this.AltKey.Selected = false;
			this.AltKey.SetNeedsDisplay();
			this.ControlKey.Selected = false;
			this.ControlKey.SetNeedsDisplay();
			this.ShiftKey.Selected = false;
			this.ShiftKey.SetNeedsDisplay();
		}
		
		/// <summary>
		/// ToggleButton calls this with the tapped button: every other mouse button is deselected,
		/// while the tapped one keeps its state and is only redrawn.
		/// </summary>
		private void ClearButtons(UIButton ExceptButton)
		{
			if (ExceptButton != null && ExceptButton.Equals(this.LeftButton))
			{
				this.LeftButton.SetNeedsDisplay();
			}
			else
			{
				this.LeftButton.Selected = false;
				this.LeftButton.SetNeedsDisplay();
			}
			if (ExceptButton == null || ExceptButton.Equals(this.RightButton))
			{
				this.RightButton.SetNeedsDisplay();
			}
			else
			{
				this.RightButton.Selected = false;
				this.RightButton.SetNeedsDisplay();
			}
			if (ExceptButton == null || ExceptButton.Equals(this.MiddleButton))
			{
				this.MiddleButton.SetNeedsDisplay();
				return;
			}
			this.MiddleButton.Selected = false;
			this.MiddleButton.SetNeedsDisplay();
		}

		/// <summary>
		/// Same pattern for modifier keys: every key except ExceptButton is deselected and all
		/// three are redrawn, which leaves at most one modifier selected after a tap.
		/// </summary>
		private void ClearKeys(UIButton ExceptButton)
		{
			if (ExceptButton == null || ExceptButton.Equals(this.ControlKey))
			{
				this.ControlKey.SetNeedsDisplay();
			}
			else
			{
				this.ControlKey.Selected = false;
				this.ControlKey.SetNeedsDisplay();
			}
			if (ExceptButton == null || ExceptButton.Equals(this.AltKey))
			{
				this.AltKey.SetNeedsDisplay();
			}
			else
			{
				this.AltKey.Selected = false;
				this.AltKey.SetNeedsDisplay();
			}
			if (ExceptButton == null || ExceptButton.Equals(this.ShiftKey))
			{
				this.ShiftKey.SetNeedsDisplay();
				return;
			}
			this.ShiftKey.Selected = false;
			this.ShiftKey.SetNeedsDisplay();
		}
		
		/// <summary>
		/// A mouse button cannot be turned off by tapping it: the tapped one is forced on, then its
		/// siblings are cleared. For example, tapping Right while Left is selected leaves only
		/// Right selected.
		/// </summary>
		private void ToggleButton(ToggleButton Button)
		{
			Button.Selected = true;
			this.ClearButtons(Button);
			Button.SetNeedsDisplay();
		}
		
		/// <summary>
		/// Unlike a mouse button, a key flips, so tapping a selected Shift turns it off; any other
		/// selected key is cleared either way.
		/// </summary>
		private void ToggleKey(ToggleButton Button)
		{
			Button.Selected = !Button.Selected;
			this.ClearKeys(Button);
			Button.SetNeedsDisplay();
		}
		
		/// <summary>
		/// Outlet properties are filled in from the nib by name and stay null until the view is
		/// loaded that way, so the methods above need a nib-created view.
		/// </summary>
		[Outlet]
		private ToggleButton AltKey { get; set; }
		
		[Outlet]
		private ToggleButton ControlKey { get; set; }
		
		[Outlet]
		private ToggleButton LeftButton { get; set; }
		
		[Outlet]
		private ToggleButton MiddleButton { get; set; }
		
		[Outlet]
		private ToggleButton RightButton { get; set; }
		
		[Outlet]
		private ToggleButton ShiftKey { get; set; }
		
		/// <summary>
		/// Each action handler ignores sender and forwards its own outlet to the matching toggle
		/// helper.
		/// </summary>
		[Action("AltToggleAction:")]
		private void AltToggleAction(NSObject sender)
		{
			this.ToggleKey(this.AltKey);
		}
		
		[Action("ControlToggleAction:")]
		private void ControlToggleAction(NSObject sender)
		{
			this.ToggleKey(this.ControlKey);
		}
		
		[Action("LeftClick:")]
		private void LeftClick(NSObject sender)
		{
			this.ToggleButton(this.LeftButton);
		}
		
		[Action("MiddleClick:")]
		private void MiddleClick(NSObject sender)
		{
			this.ToggleButton(this.MiddleButton);
		}
		
		[Action("RightClick:")]
		private void RightClick(NSObject sender)
		{
			this.ToggleButton(this.RightButton);
		}
		
		[Action("ShiftToggleAction:")]
		private void ShiftToggleAction(NSObject sender)
		{
			this.ToggleKey(this.ShiftKey);
		}
		
		private void ReleaseDesignerOutlets()
		{
		}
	}
}
