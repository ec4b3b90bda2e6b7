/*
 * A button that remembers an on/off state and paints itself to match. Touches do not flip the
 * state. Each touch end raises Toggled, and the handler has to set ToggleState itself. For a
 * colour button the layer background switches between the normal, toggled and highlight colours.
 * For an image button, opacity drops to 0.6 during a touch, and the toggled and normal images are
 * swapped when the state changes. DoInit runs from both constructors and takes the current
 * background and image as the normal state.
 */
using System;

using Foundation;
using UIKit;
using CoreGraphics;

namespace Proxy.Mono.IOS.Master
{
	[Register("ToggleButton")]
	public class ToggleButton : UIButton
	{
		/// <summary>
		/// Raised on every TouchesEnded, including touches that end outside the button, but not on
		/// TouchesCancelled.
		/// </summary>
		public event EventHandler Toggled;

		private bool imageButton = false;
		private bool toggleState = false;
		private CGColor normalBackgroundColor;
		private CGColor toggledBackgroundColor;
		private CGColor highlightedBackgroundColor;
		private UIImage normalImage;
		private UIImage toggledImage;

		public ToggleButton()
		{
			this.DoInit();
		}

		public ToggleButton(ObjCRuntime.NativeHandle Handle)
			: base(Handle)
		{
			this.DoInit();
		}

		/// <summary>
		/// Write-only. Setting the same state again does nothing, because DoToggle compares it
		/// first.
		/// </summary>
		public bool ToggleState
		{
			set { this.DoToggle(value); }
		}

		public override void TouchesBegan(Foundation.NSSet touches, UIEvent evt)
		{
			if (this.imageButton)
				this.Layer.Opacity = 0.6f;
			else
				this.Layer.BackgroundColor = this.highlightedBackgroundColor;
			base.TouchesBegan(touches, evt);
		}

		public override void TouchesEnded(NSSet touches, UIEvent evt)
		{
			if (this.imageButton)
				this.Layer.Opacity = 1.0f;
			else
				this.Layer.BackgroundColor = this.toggleState ? this.toggledBackgroundColor : this.normalBackgroundColor;
			base.TouchesEnded(touches, evt);
			this.NotifyToggled();
		}

		public override void TouchesCancelled(NSSet touches, UIEvent evt)
		{
			if (this.imageButton)
				this.Layer.Opacity = 1.0f;
			else
				this.Layer.BackgroundColor = this.toggleState ? this.toggledBackgroundColor : this.normalBackgroundColor;
			base.TouchesCancelled(touches, evt);
		}

		/// <summary>
		/// Stores the colour as the normal colour, but applies it at once only while untoggled, so
		/// the toggled colour is not overwritten.
		/// </summary>
		public override UIColor BackgroundColor
		{
			set
			{
				this.normalBackgroundColor = value.CGColor;
				if (!this.toggleState)
					base.BackgroundColor = value;
			}
		}

		public UIColor ToggledColor
		{
			set { this.toggledBackgroundColor = value.CGColor; }
		}

		public UIColor HighlightColor
		{
			set { this.highlightedBackgroundColor = value.CGColor; }
		}

		/// <summary>
		/// The first image set also becomes the toggled image if none exists yet, and the image
		/// shown then depends on the current state.
		/// </summary>
		public override void SetImage(UIImage image, UIControlState forState)
		{
			// Keep this image as normal image - also as toggled image if none set
			this.normalImage = image;
			if (this.toggledImage == null)
				this.toggledImage = image;

			// Update image to match state
			if (this.toggleState)
				image = this.toggledImage;
			else
				image = this.normalImage;

			// Update button
			base.SetImage(image, forState);
		}

		/// <summary>
		/// For image buttons the swap goes through SetImage for the Normal control state. Other
		/// buttons repaint only the layer background.
		/// </summary>
		private void DoToggle(bool newState)
		{
			// Check if state has changed
			if (this.toggleState != newState)
			{
				// Save new state
				this.toggleState = newState;

				// Show toggled background color or reset depending
				if (this.imageButton)
				{
					var image = this.toggleState ? this.toggledImage : this.normalImage;
					this.SetImage(image, UIControlState.Normal);
				}
				else
					this.Layer.BackgroundColor = this.toggleState ? this.toggledBackgroundColor : this.normalBackgroundColor;
			}
		}

		/// <summary>
		/// The current background may be null, and the null-conditional leaves the normal colour
		/// null instead of throwing.
		/// </summary>
		private void DoInit()
		{
			// Keep original background color as normal state
			this.normalBackgroundColor = base.BackgroundColor?.CGColor;
			if (this.normalImage == null)
				this.normalImage = this.CurrentImage;

			// Default toggled color to light green
			this.toggledBackgroundColor = new UIColor(0 / 256f, 128 / 216f, 64 / 256f, 1.0f).CGColor;
			if (this.toggledImage == null)
				this.toggledImage = this.CurrentImage;

			// Default highlight color to light blue
			this.highlightedBackgroundColor = new UIColor(96 / 256f, 160 / 256f, 224 / 256f, 1.0f).CGColor;

			// Default image state
			this.imageButton = false;
		}

		/// <summary>
		/// A new empty EventArgs is passed on each call, and nothing is raised when there are no
		/// subscribers.
		/// </summary>
		private void NotifyToggled()
		{
			// Run event handler if subscribed to
			if (this.Toggled != null)
				this.Toggled(this, new EventArgs());
		}
	}
}
