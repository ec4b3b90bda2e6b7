// Stand-in for iOS (UIKit): views and controls, headless. Views keep their frames, subviews, hidden state and
// gesture recognizers; controls raise their events through SendActionForControlEvents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public class UIEvent : NSObject
	{
	}

	public class UIResponder : NSObject
	{
		public UIResponder() { }

		public UIResponder(NativeHandle handle) : base(handle) { }

		public UIResponder(NSCoder coder) : base(coder) { }

		public virtual void TouchesBegan(NSSet touches, UIEvent evt) { }

		public virtual void TouchesEnded(NSSet touches, UIEvent evt) { }

		public virtual void TouchesCancelled(NSSet touches, UIEvent evt) { }

		public virtual void PressesBegan(NSSet<UIPress> presses, UIPressesEvent evt) { }

		public virtual void PressesEnded(NSSet<UIPress> presses, UIPressesEvent evt) { }
	}

	// Keys of a hardware keyboard pressed or released, with the modifier keys held.
	public class UIPress : NSObject
	{
	}

	public class UIPressesEvent : UIEvent
	{
		public UIKeyModifierFlags ModifierFlags { get; set; }
	}

	public class UIView : UIResponder
	{
		readonly List<UIView> subviews = new List<UIView>();
		readonly List<UIGestureRecognizer> recognizers = new List<UIGestureRecognizer>();
		CGRect frame;
		CALayer layer;
		UIColor backgroundColor;
		bool hidden;

		public UIView() { }

		public UIView(NativeHandle handle) : base(handle) { }

		public UIView(NSCoder coder) : base(coder) { }

		public UIView(CGRect frame) { this.frame = frame; }

		public virtual CGRect Frame { get => frame; set => frame = value; }

		public CGRect Bounds { get => new CGRect(CGPoint.Empty, Frame.Size); set => Frame = new CGRect(Frame.Location, value.Size); }

		public CGPoint Center
		{
			get => new CGPoint(Frame.X + Frame.Width / 2, Frame.Y + Frame.Height / 2);
			set => Frame = new CGRect(value.X - Frame.Width / 2, value.Y - Frame.Height / 2, Frame.Width, Frame.Height);
		}

		public virtual UIColor BackgroundColor { get => backgroundColor; set => backgroundColor = value; }

		public virtual bool Hidden { get => hidden; set => hidden = value; }

		public CALayer Layer => layer ??= new CALayer();

		public UIViewAutoresizing AutoresizingMask { get; set; }

		public UIViewContentMode ContentMode { get; set; }

		public bool UserInteractionEnabled { get; set; } = true;

		public UIView Superview { get; private set; }

		public UIView[] Subviews => subviews.ToArray();

		public UIGestureRecognizer[] GestureRecognizers => recognizers.ToArray();

		public UIWindow Window => this as UIWindow ?? Superview?.Window;

		public bool NeedsDisplay { get; private set; }

		public virtual CGSize IntrinsicContentSize => SizeThatFits(CGSize.Empty);

		public void AddSubview(UIView view)
		{
			view.RemoveFromSuperview();
			view.Superview = this;
			subviews.Add(view);
		}

		public void AddSubviews(params UIView[] views)
		{
			foreach (var view in views)
				AddSubview(view);
		}

		public void RemoveFromSuperview()
		{
			Superview?.subviews.Remove(this);
			Superview = null;
		}

		public void AddGestureRecognizer(UIGestureRecognizer gestureRecognizer)
		{
			if (!recognizers.Contains(gestureRecognizer))
				recognizers.Add(gestureRecognizer);
			gestureRecognizer.View = this;
		}

		public void RemoveGestureRecognizer(UIGestureRecognizer gestureRecognizer)
		{
			if (recognizers.Remove(gestureRecognizer))
				gestureRecognizer.View = null;
		}

		public virtual void AwakeFromNib() { }

		public virtual void LayoutSubviews() { }

		public void SetNeedsLayout() { }

		/// <summary>
		/// This stub lays out on every call, since SetNeedsLayout marks nothing. UIKit lays out
		/// only when a layout is pending.
		/// </summary>
		public void LayoutIfNeeded() => LayoutSubviews();

		public virtual void Draw(CGRect rect) { }

		public void SetNeedsDisplay() => NeedsDisplay = true;

		// iOS's display pass, for a view shown: Draw, with UIGraphics' current context, when the view needs display
		// and draws; then its layer's tree and its subviews.
		internal void DisplayIfNeeded()
		{
			if (Hidden)
				return;
			if (NeedsDisplay && GetType().GetMethod(nameof(Draw), new[] { typeof(CGRect) }).DeclaringType != typeof(UIView))
				Layer.Contents = CALayer.Draw(Bounds, context =>
				{
					UIGraphics.current = context;
					Draw(Bounds);
					UIGraphics.current = null;
				});
			NeedsDisplay = false;
			Layer.DisplayIfNeeded();
			foreach (var subview in Subviews)
				subview.DisplayIfNeeded();
		}

		public virtual CGSize SizeThatFits(CGSize size) => Frame.Size;

		public void SizeToFit() => Frame = new CGRect(Frame.Location, SizeThatFits(Frame.Size));
	}

	public class UIWindow : UIView
	{
		public UIWindow(CGRect frame) : base(frame) { }

		public UIViewController RootViewController { get; set; }

		public void MakeKeyAndVisible() => UIApplication.SharedApplication.KeyWindow = this;
	}

	public class UIScrollView : UIView
	{
		public UIScrollView() { }

		public UIScrollView(NativeHandle handle) : base(handle) { }

		public UIScrollView(CGRect frame) : base(frame) { }

		public CGSize ContentSize { get; set; }

		public UIEdgeInsets ContentInset { get; set; }

		public nfloat ZoomScale { get; set; } = 1;
	}

	public class UIControl : UIView
	{
		readonly Dictionary<UIControlEvent, EventHandler> handlers = new Dictionary<UIControlEvent, EventHandler>();

		public UIControl() { }

		public UIControl(NativeHandle handle) : base(handle) { }

		public bool Enabled { get; set; } = true;

		public virtual bool Selected { get; set; }

		public virtual bool Highlighted { get; set; }

		public event EventHandler TouchDown { add => AddTarget(value, UIControlEvent.TouchDown); remove => RemoveTarget(value, UIControlEvent.TouchDown); }

		public event EventHandler TouchUpInside { add => AddTarget(value, UIControlEvent.TouchUpInside); remove => RemoveTarget(value, UIControlEvent.TouchUpInside); }

		public event EventHandler TouchUpOutside { add => AddTarget(value, UIControlEvent.TouchUpOutside); remove => RemoveTarget(value, UIControlEvent.TouchUpOutside); }

		public event EventHandler TouchCancel { add => AddTarget(value, UIControlEvent.TouchCancel); remove => RemoveTarget(value, UIControlEvent.TouchCancel); }

		public event EventHandler ValueChanged { add => AddTarget(value, UIControlEvent.ValueChanged); remove => RemoveTarget(value, UIControlEvent.ValueChanged); }

		public void AddTarget(EventHandler notification, UIControlEvent events)
		{
			handlers.TryGetValue(events, out var current);
			handlers[events] = current + notification;
		}

		public void RemoveTarget(EventHandler notification, UIControlEvent events)
		{
			if (handlers.TryGetValue(events, out var current))
				handlers[events] = current - notification;
		}

		// What a touch on the control calls: the handlers of each of the events.
		public void SendActionForControlEvents(UIControlEvent events)
		{
			foreach (var pair in handlers.Where(h => (h.Key & events) != 0).ToList())
				pair.Value?.Invoke(this, EventArgs.Empty);
		}
	}

	public class UIButton : UIControl
	{
		readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string>();
		readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage>();

		public UIButton() { }

		/// <summary>
		/// This stub ignores the type, so every button is the same. In UIKit the type picks the
		/// button's style.
		/// </summary>
		public UIButton(UIButtonType type) { }

		public UIButton(NativeHandle handle) : base(handle) { }

		public static UIButton FromType(UIButtonType type) => new UIButton(type);

		public UIEdgeInsets ContentEdgeInsets { get; set; }

		public string CurrentTitle => Title(State);

		public UIImage CurrentImage => images.TryGetValue(State, out var image) || images.TryGetValue(UIControlState.Normal, out image) ? image : null;

		public UIControlState State => Highlighted ? UIControlState.Highlighted : Selected ? UIControlState.Selected : Enabled ? UIControlState.Normal : UIControlState.Disabled;

		public string Title(UIControlState state) => titles.TryGetValue(state, out var title) || titles.TryGetValue(UIControlState.Normal, out title) ? title : null;

		public void SetTitle(string title, UIControlState forState) => titles[forState] = title;

		/// <summary>
		/// This does nothing in this stub. UIKit keeps a title colour for each state.
		/// </summary>
		public void SetTitleColor(UIColor color, UIControlState forState) { }

		public virtual void SetImage(UIImage image, UIControlState forState) => images[forState] = image;

		/// <summary>
		/// This is ignored in this stub. UIKit keeps a background image for each state.
		/// </summary>
		public void SetBackgroundImage(UIImage image, UIControlState forState) { }

		public override CGSize SizeThatFits(CGSize size) => new CGSize((CurrentTitle?.Length ?? 1) * 9 + 16, 30);
	}

	public class UILabel : UIView
	{
		public UILabel() { }

		public UILabel(NativeHandle handle) : base(handle) { }

		public string Text { get; set; }

		public UIFont Font { get; set; } = UIFont.SystemFontOfSize(17);

		public nint Lines { get; set; } = 1;

		public UILineBreakMode LineBreakMode { get; set; }

		public UITextAlignment TextAlignment { get; set; }

		public bool Enabled { get; set; } = true;

		public override CGSize SizeThatFits(CGSize size)
		{
			// Width is estimated from the character count and point size. UIKit measures the text
			// in its font.
			var width = (Text?.Length ?? 0) * Font.PointSize * 0.55f;
			var lines = size.Width > 0 ? Math.Max(1, Math.Ceiling(width / size.Width)) : 1;
			if (Lines > 0)
				lines = Math.Min(lines, Lines);
			return new CGSize(size.Width > 0 ? Math.Min(width, size.Width) : width, lines * Font.PointSize * 1.2);
		}
	}

	public class UITextFieldDelegate : NSObject
	{
	}

	public class UITextField : UIControl
	{
		public UITextField() { }

		public UITextField(NativeHandle handle) : base(handle) { }

		public string Text { get; set; }

		public UIView LeftView { get; set; }

		public UITextFieldViewMode LeftViewMode { get; set; }

		public UITextBorderStyle BorderStyle { get; set; }

		public UITextAutocorrectionType AutocorrectionType { get; set; }

		public UITextAutocapitalizationType AutocapitalizationType { get; set; }

		public bool SecureTextEntry { get; set; }
	}

	public class UITextView : UIScrollView
	{
		public UITextView(NativeHandle handle) : base(handle) { }

		public string Text { get; set; }
	}

	public class UISwitch : UIControl
	{
		public UISwitch() { }

		public UISwitch(NativeHandle handle) : base(handle) { }

		// A switch keeps its own size, whatever size its frame is given.
		public override CGRect Frame { get => base.Frame; set => base.Frame = new CGRect(value.Location, new CGSize(51, 31)); }

		public bool On { get; set; }
	}

	public class UISlider : UIControl
	{
		public UISlider(NativeHandle handle) : base(handle) { }

		public float MinValue { get; set; }

		public float MaxValue { get; set; } = 1;

		/// <summary>
		/// This stub stores the value as given. UIKit clamps Value to MinValue..MaxValue, as
		/// SetValue does here.
		/// </summary>
		public float Value { get; set; }

		public void SetValue(float value, bool animated) => Value = Math.Clamp(value, MinValue, MaxValue);
	}

	public class UIStepper : UIControl
	{
		public UIStepper(NativeHandle handle) : base(handle) { }

		public double Value { get; set; }
	}

	public class UISegmentedControl : UIControl
	{
		readonly List<string> titles = new List<string>();
		readonly HashSet<nint> disabled = new HashSet<nint>();

		public UISegmentedControl(NativeHandle handle) : base(handle) { }

		public UISegmentedControl(params string[] items) { titles.AddRange(items); }

		public nint SelectedSegment { get; set; } = -1;

		public void SetTitle(string title, nint segment)
		{
			while (titles.Count <= segment)
				titles.Add(null);
			titles[(int)segment] = title;
		}

		public void SetEnabled(bool enabled, nint segment)
		{
			if (enabled)
				disabled.Remove(segment);
			else
				disabled.Add(segment);
		}

		public override CGSize SizeThatFits(CGSize size) => new CGSize(Math.Max(1, titles.Count) * 80, 30);
	}

	public class UIActivityIndicatorView : UIView
	{
		public UIActivityIndicatorView(NativeHandle handle) : base(handle) { }

		public void StartAnimating() { }

		public void StopAnimating() { }
	}

	public class UIProgressView : UIView
	{
		public UIProgressView(NativeHandle handle) : base(handle) { }

	}

	public class UIImageView : UIView
	{
		public UIImageView() { }

		public UIImageView(NativeHandle handle) : base(handle) { }

		public UIImageView(UIImage image)
		{
			Image = image;
			if (image != null)
				Frame = new CGRect(CGPoint.Empty, image.Size);
		}

		public UIImage Image { get; set; }
	}

	public class UIImage : NSObject
	{
		UIImage(CGImage image) { CGImage = image; }

		public CGImage CGImage { get; }

		public CGSize Size => new CGSize(CGImage.Width, CGImage.Height);

		// Loads an image file of the app bundle; null where there is none.
		public static UIImage FromFile(string filename)
		{
			var path = Path.IsPathRooted(filename) ? filename : Path.Combine(NSBundle.MainBundle.BundlePath, filename);
			if (!File.Exists(path))
				return null;
			var bytes = File.ReadAllBytes(path);
			// Only JPEG decodes in this stub, so other files give null. UIKit also reads PNG and
			// other formats.
			var image = CGImage.FromJPEG(new CGDataProvider(bytes, 0, bytes.Length), null, false, CGColorRenderingIntent.Default);
			return image == null ? null : new UIImage(image);
		}

		public static UIImage FromBundle(string name) => FromFile(name);
	}

	public class UIColor : NSObject
	{
		public UIColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			CGColor = new CGColor(red, green, blue, alpha);
		}

		public CGColor CGColor { get; }

		public static UIColor FromRGBA(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new UIColor(red, green, blue, alpha);

		public static UIColor FromRGBA(int red, int green, int blue, int alpha) => new UIColor(red / 255f, green / 255f, blue / 255f, alpha / 255f);

		public UIColor ColorWithAlpha(nfloat alpha) => new UIColor(CGColor.Components[0], CGColor.Components[1], CGColor.Components[2], alpha);

		public static UIColor White => new UIColor(1, 1, 1, 1);

		public static UIColor Black => new UIColor(0, 0, 0, 1);

		public static UIColor Gray => new UIColor(0.5f, 0.5f, 0.5f, 1);

		public static UIColor Clear => new UIColor(0, 0, 0, 0);

		public static UIColor SystemBackground => White;
	}

	public class UIFont : NSObject
	{
		UIFont(string name, nfloat size)
		{
			Name = name;
			PointSize = size;
		}

		public string Name { get; }

		public nfloat PointSize { get; }

		public static UIFont SystemFontOfSize(nfloat size) => new UIFont(".SFUI-Regular", size);

		public static UIFont BoldSystemFontOfSize(nfloat size) => new UIFont(".SFUI-Semibold", size);

		public static UIFont FromName(string name, nfloat size) => new UIFont(name, size);
	}

	public interface IUIInputViewAudioFeedback : INativeObject
	{
		bool EnableInputClicksWhenVisible { get; }
	}

	public class UIWebErrorArgs : EventArgs
	{
	}

	public static class UIKeyboard
	{
		public static NSString FrameEndUserInfoKey { get; } = new NSString("UIKeyboardFrameEndUserInfoKey");
	}

	// The context that a view draws into during the display pass; none outside it.
	public static class UIGraphics
	{
		internal static CGContext current;

		public static CGContext GetCurrentContext() => current;
	}

	public class UIScreen : NSObject
	{
		public static UIScreen MainScreen { get; } = new UIScreen();

		/// <summary>
		/// This stub returns a fixed size. UIKit gives the bounds of the device's screen.
		/// </summary>
		public CGRect Bounds => new CGRect(0, 0, 1024, 768);
	}

	public class UIDevice : NSObject
	{
		public static UIDevice CurrentDevice { get; } = new UIDevice();

		public static NSString OrientationDidChangeNotification { get; } = new NSString("UIDeviceOrientationDidChangeNotification");

		public UIDeviceOrientation Orientation { get; private set; } = UIDeviceOrientation.LandscapeLeft;

		/// <summary>
		/// This stub answers as if the system were 17.0. UIKit compares with the running system's
		/// version.
		/// </summary>
		public bool CheckSystemVersion(int major, int minor) => 17 > major || 17 == major && minor <= 0;

		public override void SetValueForKey(NSObject value, NSString key)
		{
			if (key.ToString() == "orientation" && value is NSNumber number)
			{
				Orientation = (UIDeviceOrientation)number.Int32Value;
				NSNotificationCenter.DefaultCenter.PostNotificationName(OrientationDidChangeNotification, this);
				return;
			}
			base.SetValueForKey(value, key);
		}
	}
}
