/*
 * Builds a modal alert as a scroll view that fills the window. Inside it sits a white, rounded
 * panel with a title, a message, optional username and password fields with a switch, an optional
 * cancel button and any number of other buttons. The constructor creates the subviews once and
 * stores the titles. LayoutSubviews then stacks the visible controls top to bottom inside the
 * panel, growing its height as it goes, and centres it on the screen. Show attaches the view to
 * the key window, and a button tap raises DismissWithButtonIndex with that button's index before
 * Hide is called. Orientation notifications request a new layout pass.
 */
using System;
using System.Drawing;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.CommonControls
{
	/// <summary>
	/// Default shows only labels and buttons; LoginAndPasswordInput also creates the two text
	/// fields, the switch and its label, and those members stay null otherwise.
	/// </summary>
	public enum ProxyAlertViewStyle
	{
		Default,
		LoginAndPasswordInput
	}
	
	public partial class ProxyAlertView : UIScrollView
	{
		/// <summary>
		/// Panel width in points; after horizontalMargin is taken off each side, content is 280
		/// points wide.
		/// </summary>
		const float containerViewWidth 		= 300f;
		const float horizontalMargin 		= 10.0f;
		
		/// <summary>
		/// nfloat has no const form, so these two are static readonly; the panel starts 10 points
		/// down and gets padding at its top and bottom.
		/// </summary>
		static readonly nfloat verticalMargin 		= 10.0f;
		static readonly nfloat verticalPadding 		= 10.0f;
		
		/// <summary>
		/// Height caps passed to SizeThatFits when measuring the title and message; the line counts
		/// are applied to the labels themselves.
		/// </summary>
		const float maximumTitleHeight 		= 200.0f;
		const int 	maximumTitleLines 		= 2;
		
		const float	maximumMessageHeight 	= 500.0f;
		const int 	maximumMessageLines 	= 8;
		
		/// <summary>
		/// Fixed height used for each text field and each button row.
		/// </summary>
		const float buttonHeight 			= 30.0f;
		
		DismissWithButtonIndexHandler	dismissHandler;
		
		/// <summary>
		/// White rounded panel that holds every control; its frame height is rebuilt in
		/// LayoutSubviews.
		/// </summary>
		UIView containerView;
		
		UILabel titleLabel;
		UILabel messageLabel;
		UITextField usernameInput;
		UITextField passwordInput;
		UIButton cancelButton;
		UISwitch switchButton;
		UILabel switchLabel;
		UIButton[] otherButtons;
		
		/// <summary>
		/// Set once in the constructor; it decides which optional controls exist and whether
		/// LayoutSubviews places them.
		/// </summary>
		ProxyAlertViewStyle style;
		UIViewController parentViewController;
		
		/// <summary>
		/// Read by LayoutSubviews, which measures and positions the controls only while this is
		/// false.
		/// </summary>
		bool firstLayout;
		/// <summary>
		/// Token from NSNotificationCenter for orientation changes; Show registers a new one only
		/// when this is null.
		/// </summary>
		NSObject orientationObserver;
		/// <summary>
		/// Raised with the tapped button's index: 0 to n-1 for the other buttons in title order,
		/// then n for the cancel button, as CancelButtonIndex computes.
		/// </summary>
		public event DismissWithButtonIndexHandler DismissWithButtonIndex;

		public delegate void DismissWithButtonIndexHandler(
			ProxyAlertView AlertView,
			int ButtonIndex);

		/// <summary>
		/// Attached to the cancel button's TouchUpInside in the constructor; reports
		/// CancelButtonIndex, after which the view hides.
		/// </summary>
		private
		void OnCancelButtonTouchUpInside(object sender, EventArgs e)
		{
    		NotifyDismissWithButtonIndex(CancelButtonIndex);
		}
		
		private
		void OnCancelButtonPressed(object sender, EventArgs e)
		{
			NotifyDismissWithButtonIndex(CancelButtonIndex);
		}
		
		/// <summary>
		/// The cancel title and other-title arguments may be null: a null CancelButtonTitle creates
		/// no cancel button, and a null OtherButtonTitles creates an empty button array. Subviews
		/// are added to containerView in display order, but their frames are set only later, in
		/// LayoutSubviews.
		/// </summary>
		public ProxyAlertView(	string Title, string Message,
								string CancelButtonTitle, string[] OtherButtonTitles,
								ProxyAlertViewStyle Style,
								UIViewController ParentViewController
								)
		{
			style = Style;
			
			// This frame is provisional: LayoutSubviews resets the width to 300 and recomputes the
			// height. The flexible margins keep the panel's size fixed while its superview
			// resizes.
			containerView = new UIView
			{
				BackgroundColor = UIColor.White,
				Frame           = new CoreGraphics.CGRect(0, verticalMargin, containerViewWidth, 480),
				Layer =
				{
					CornerRadius = 6f
				},
				AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin |
					UIViewAutoresizing.FlexibleTopMargin |
					UIViewAutoresizing.FlexibleBottomMargin |
					UIViewAutoresizing.FlexibleRightMargin
			};
			AddSubview(containerView);

			titleLabel = new UILabel {
				BackgroundColor = UIColor.Clear,
				Font = UIFont.BoldSystemFontOfSize(17.0f),
				Lines = maximumTitleLines,
				LineBreakMode = UILineBreakMode.Clip,
				TextAlignment = UITextAlignment.Center,
				AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin |
					UIViewAutoresizing.FlexibleWidth |
					UIViewAutoresizing.FlexibleRightMargin
			};
			containerView.AddSubview(titleLabel);

			messageLabel = new UILabel {
				BackgroundColor = UIColor.Clear,
				Font = UIFont.BoldSystemFontOfSize(14.0f),
				Lines = maximumMessageLines,
				LineBreakMode = UILineBreakMode.WordWrap,
				TextAlignment = UITextAlignment.Center,
				AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin |
					UIViewAutoresizing.FlexibleWidth |
					UIViewAutoresizing.FlexibleRightMargin
			};
			containerView.AddSubview(messageLabel);
			
			// The login controls exist only in this style, so Username, Password, SwitchTitle and
			// SwitchState depend on it.
			if (style == ProxyAlertViewStyle.LoginAndPasswordInput)
			{
				// A blank 5-point LeftView, always shown, indents the username text from the
				// field's rounded border.
				usernameInput = new UITextField {
					AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleRightMargin,
					LeftView = new UIView { Frame = new CoreGraphics.CGRect(0,0,5,5) },
					LeftViewMode = UITextFieldViewMode.Always,
					BorderStyle = UITextBorderStyle.RoundedRect,
					AutocorrectionType =  UITextAutocorrectionType.No,
					AutocapitalizationType =  UITextAutocapitalizationType.None
				};
				containerView.AddSubview(usernameInput);
				
				passwordInput = new UITextField {
					AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin |
						UIViewAutoresizing.FlexibleWidth |
						UIViewAutoresizing.FlexibleRightMargin,
					BorderStyle = UITextBorderStyle.RoundedRect,
					SecureTextEntry = true,
					AutocorrectionType =  UITextAutocorrectionType.No,
					AutocapitalizationType =  UITextAutocapitalizationType.None
				};
				containerView.AddSubview(passwordInput);
				
				switchButton = new UISwitch {
					AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin |
						UIViewAutoresizing.FlexibleWidth |
						UIViewAutoresizing.FlexibleRightMargin
				};
				containerView.AddSubview(switchButton);
				
				switchLabel = new UILabel {
					BackgroundColor = UIColor.Clear,
					Font = UIFont.BoldSystemFontOfSize(14.0f),
					Lines = maximumMessageLines,
					LineBreakMode = UILineBreakMode.WordWrap,
					TextAlignment = UITextAlignment.Center,
					AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleRightMargin
				};
				containerView.AddSubview(switchLabel);
			}
			
			// Without a cancel title no cancel button is created, and CancelButtonIndex returns
			// -1.
			if (CancelButtonTitle != null)
			{
				cancelButton = new UIButton {
					AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleRightMargin
				};
				cancelButton.Layer.CornerRadius = 2.0f;
				cancelButton.Layer.BorderColor = UIColor.Black.CGColor;
				cancelButton.Layer.BorderWidth = 1;
				cancelButton.Layer.BackgroundColor = UIColor.Clear.CGColor;
				
				cancelButton.SetTitle(CancelButtonTitle, UIControlState.Normal);
				cancelButton.SetTitleColor(UIColor.Black, UIControlState.Normal);

				containerView.AddSubview(cancelButton);
				
				cancelButton.TouchUpInside += OnCancelButtonTouchUpInside;
			}

			// A null title array counts as zero buttons, so otherButtons is never null.
			var length = OtherButtonTitles == null ? 0 : OtherButtonTitles.Length;
			otherButtons = new UIButton[length];

			for (var i = 0; i < length; i++)
			{
				// Copies the loop variable so each button's handler captures its own index;
				// capturing i directly would hand every handler the value i holds after the loop
				// ends.
				var index = i;
				var button = new UIButton {
					AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleRightMargin
				};
				button.Layer.CornerRadius = 2.0f;
				button.Layer.BorderColor = UIColor.Black.CGColor;
				button.Layer.BorderWidth = 1;
				
				button.SetTitle(OtherButtonTitles[index], UIControlState.Normal);
				button.SetTitleColor(UIColor.Black, UIControlState.Normal);

				containerView.AddSubview(button);
				
				button.TouchUpInside += delegate {
					// Other buttons report their position in OtherButtonTitles, starting at 0.
					NotifyDismissWithButtonIndex(index);
				};
				otherButtons[i] = button;
			}
			
			// Set the view's properties
			this.Title = Title;
			this.Message = Message;
			// These must be stored: LayoutSubviews and CancelButtonIndex read the properties, not
			// the constructor arguments.
			this.CancelButtonTitle = CancelButtonTitle;
			this.OtherButtonTitles = OtherButtonTitles;
			
			// Register for orientation change notifications
			orientationObserver = NSNotificationCenter.DefaultCenter.AddObserver(
					UIDevice.OrientationDidChangeNotification,
					OrientationDidChange);
		}

		/// <summary>
		/// Places every control in one vertical pass. containerView.Frame.Height serves as a
		/// running y cursor: each control is put at the current height, and the height then grows
		/// by that control's size. Example with a 21-point title, a 34-point message and one cancel
		/// button: 20 + 21 + 34 + 30 + 20 = 125 points tall.
		/// </summary>
		public override void LayoutSubviews()
		{
			// Calculate the first layout
			var firstLayout = !this.firstLayout;
			
			if (firstLayout)
			{
				var frame = containerView.Frame;
				
				// Size the container view
				frame.Width  = containerViewWidth;
				// Starts the cursor at 20 points, the top padding above the first control.
				frame.Height = 2 * verticalPadding;
				containerView.Frame = frame;
			
				// 300 minus 10 on each side gives 280, the width of every control inside the
				// panel.
				var internalWidth = containerView.Frame.Width - 2 * horizontalMargin;
				CoreGraphics.CGSize size;
				
				// Size the title
				if (!string.IsNullOrEmpty(titleLabel.Text))
				{
					// The label is measured against 280 by 200 points; the reported height becomes
					// both the label's height and the amount the panel grows.
					size = titleLabel.SizeThatFits(new CoreGraphics.CGSize(internalWidth, maximumTitleHeight));
					titleLabel.Frame = new CoreGraphics.CGRect(
							horizontalMargin,
							containerView.Frame.Height,
							internalWidth,
							size.Height);
					
					frame = containerView.Frame;
					frame.Height += size.Height;
	
					containerView.Frame = frame;
				}
				
				// Size the message
				if (!string.IsNullOrEmpty(messageLabel.Text))
				{
					size = messageLabel.SizeThatFits(new CoreGraphics.CGSize(internalWidth, maximumMessageHeight));
					messageLabel.Frame = new CoreGraphics.CGRect(horizontalMargin, containerView.Frame.Height, internalWidth, size.Height);
					
					frame = containerView.Frame;
					frame.Height += size.Height;
	
					containerView.Frame = frame;
				}
			
				if (style == ProxyAlertViewStyle.LoginAndPasswordInput)
				{
					// Size the user name
					usernameInput.Frame = new CoreGraphics.CGRect(horizontalMargin, containerView.Frame.Height, internalWidth, buttonHeight);
					
					frame = containerView.Frame;
					frame.Height += buttonHeight;
	
					containerView.Frame = frame;
					
					// Size the password
					passwordInput.Frame = new CoreGraphics.CGRect(horizontalMargin, containerView.Frame.Height, internalWidth, buttonHeight);
					
					frame = containerView.Frame;
					frame.Height += buttonHeight;
	
					containerView.Frame = frame;

					var rootX = horizontalMargin;
					// The switch sits 10 points below the bottom of the password field and keeps
					// the size from its own Bounds.
					var rootY = passwordInput.Frame.Y + passwordInput.Frame.Height + 10;
						
					switchButton.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(rootX, rootY), switchButton.Bounds.Size);

					// The label gets a fixed frame at x 59, 201 by 21 points, on the same top edge
					// as the switch.
					switchLabel.Frame = new CoreGraphics.CGRect(59, rootY, 201, 21);

					frame = containerView.Frame;
					// Only the switch height plus the 10-point gap is added; the label's height is
					// not counted.
					frame.Height += switchButton.Frame.Height + 10;

					containerView.Frame = frame;
				}
				
				if (CancelButtonTitle != null)
				{
					// Size the cancel button
					cancelButton.Frame = new CoreGraphics.CGRect(horizontalMargin, containerView.Frame.Height, internalWidth, buttonHeight);
					
					frame = containerView.Frame;
					frame.Height += buttonHeight;
	
					containerView.Frame = frame;
				}

				// Size the other buttons
				var length = OtherButtonTitles == null ? 0 : OtherButtonTitles.Length;
				// Other buttons follow the cancel button, each 30 points tall, in title order.
				for (var i = 0; i < length; i++)
				{
					otherButtons[i].Frame = new CoreGraphics.CGRect(horizontalMargin, containerView.Frame.Height, internalWidth, buttonHeight);
					
					frame = containerView.Frame;
					frame.Height += buttonHeight;
	
					containerView.Frame = frame;
				}
				
				frame = containerView.Frame;
				// Adds the bottom padding that closes the panel.
				frame.Height += verticalPadding * 2.0f;
				containerView.Frame = frame;
			
				// Reposition the container view
				var width  = UIScreen.MainScreen.Bounds.Width;
				var height = UIScreen.MainScreen.Bounds.Height;
				
				// CheckSystemVersion(4, 0) is false only on systems older than 4.0. There, in
				// landscape, the screen bounds are swapped so width and height match the rotated
				// view, and 20 points come off the height while the status bar shows.
				if (!UIDevice.CurrentDevice.CheckSystemVersion(4, 0) &&
					(UIDevice.CurrentDevice.Orientation == UIDeviceOrientation.LandscapeLeft ||
					UIDevice.CurrentDevice.Orientation == UIDeviceOrientation.LandscapeRight))
				{
					width  = UIScreen.MainScreen.Bounds.Height;
					height = UIScreen.MainScreen.Bounds.Width;
					
					if (UIApplication.SharedApplication.StatusBarHidden == false)
					{
						height -= 20.0f;
					}
				}
				
				// Centres the panel on the screen; on a 320 by 480 screen the centre becomes (160,
				// 240) whatever the panel's height.
				var position = containerView.Center;
				position.X = width / 2.0f;
				position.Y = height / 2.0f;
				
				containerView.Center = position;
			}
		}
		
		/*
		 * Properties
		 */
		
		public string Title
		{
			set
			{ 
				titleLabel.Text = value;
			}
		}
		
		public string Message
		{
			set
			{ 
				messageLabel.Text = value;
			}
		}
		
		/// <summary>
		/// Read by LayoutSubviews and CancelButtonIndex; changing it after construction does not
		/// add or remove the cancel button.
		/// </summary>
		public string CancelButtonTitle { set;
			get; 
		}
		
		public string[] OtherButtonTitles { set;
			get; 
		}

		/// <summary>
		/// Reads and writes the text field directly, so it requires the LoginAndPasswordInput
		/// style, the only one that creates the fields.
		/// </summary>
		public string Username
		{
			get
			{
				return usernameInput.Text;
			}
			set
			{
				usernameInput.Text = value;
			}
		}
		
		public string Password
		{
			get
			{
				return passwordInput.Text;
			}
			set
			{
				passwordInput.Text = value;
			}
		}
		
		public string SwitchTitle
		{
			set
			{
				switchLabel.Text = value;
			}
		}

		public bool SwitchState
		{
			get
			{
				return switchButton.On;
			}
		}

		public ProxyAlertViewStyle Style
		{
			set
			{
				
			}
		}
		
		public int CancelButtonIndex
		{
			get
			{
				// The cancel button counts after all other buttons, so its index equals the number
				// of other titles: two titles give 2, none give 0, and with no cancel title the
				// result is -1.
				return CancelButtonTitle == null ? -1 : (OtherButtonTitles == null ? 0 : OtherButtonTitles.Length);
			}
		}
		
		public void DismissWithClickedButtonIndex(int Index)
		{
			Hide();		// Hide the view
		}
		
		public void Show()
		{
			// KeyWindow must be non-null here; the view takes the window's bounds so it covers the
			// whole window and is added above the window's existing subviews.
			var window = UIApplication.SharedApplication.KeyWindow;
			Frame = window.Bounds;
			window.AddSubview(this);
			// Registers for orientation changes only when no observer is held, since the
			// constructor already registers one.
			orientationObserver ??= NSNotificationCenter.DefaultCenter.AddObserver(UIDevice.OrientationDidChangeNotification, OrientationDidChange);
			
			UpdateFirstResponder();
		}
		
		/*
		 * Event handlers
		 */
		private void OrientationDidChange(NSNotification Notification)
		{
			// Only marks the view for layout; any repositioning happens in LayoutSubviews.
			SetNeedsLayout();
		}
		
		void NotifyDismissWithButtonIndex(int Index)
		{
			// Copies the event to a local so the null check and the call see the same handler
			// list.
			var delegateHandler = this.DismissWithButtonIndex;
			if (delegateHandler != null)
			{
				delegateHandler(this, Index);	// Call the delegate
			}
			
			// Listeners run before Hide is called, whichever index was tapped.
			Hide();											// Hide the view
		}

		void UpdateFirstResponder()
		{
		}

		float InternalWidth
		{
			get
			{
				// The same 280-point width that LayoutSubviews derives from the container frame.
				return containerViewWidth - 2 * horizontalMargin;
			}
		}
		
		void OnUIKeyboardDidShowNotification(NSNotification Notification)
		{
			// The keyboard's final frame comes from the notification's UserInfo; its height
			// becomes the bottom content inset, so the scroll view's content can scroll clear of
			// the keyboard.
			var keyboardFrame = ((NSValue)Notification.UserInfo[UIKeyboard.FrameEndUserInfoKey]).CGRectValue;
			ContentInset = new UIEdgeInsets(0, 0, keyboardFrame.Size.Height, 0);
		}
		
		void OnUIKeyboardWillHideNotification(NSNotification Notification)
		{
			UpdateContentInset();
		}
		
		void UpdateContentInset()
		{
		}
	}
}
