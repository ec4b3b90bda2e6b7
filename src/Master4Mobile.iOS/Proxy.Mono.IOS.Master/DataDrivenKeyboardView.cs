/*
 * Builds an on-screen keyboard from a bundled plist: the root dictionary supplies layout numbers,
 * colors and optional context segments, and its KeyDefinitions array becomes KeyButtons placed on
 * a row/column grid. Construction and Reload both run DoInit, ParseSettings and
 * ParseKeyDefinitions, then size the frame and place the dismiss button and segment control below
 * the keys. Taps go through KeyPressAction to the KeyboardSender, where flag bits give
 * group-exclusive, sticky and locked keys. An orientation observer rebuilds the view on portrait
 * or landscape changes, and the dismiss button and segment control surface as DismissEvent and
 * ContextButtonActionEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace Proxy.Mono.IOS.Master;

using Proxy.NetClient;

[Register("DataDrivenKeyboardView", true)]
public class DataDrivenKeyboardView : UIView, IModifierKeyContainer, IUIInputViewAudioFeedback, INativeObject, IDisposable
{
	private bool keyDefinitionsParsed;

	/// <summary>
	/// Base name of the plist in the main bundle, reused by every reload.
	/// </summary>
	private string resourceName;

	/// <summary>
	/// Root dictionary loaded by DoInit; LoadResource makes it the settings source.
	/// </summary>
	private NSDictionary rootDef;

	/// <summary>
	/// Entries read by ParseKeyDefinitions, each with a Tag encoding row * 1000 + column.
	/// </summary>
	private NSArray keyDefinitions;

	/// <summary>
	/// After the constructor or LoadResource this holds the plist root; UpdateFrameSize also looks
	/// inside its nested "KeyboardSettings" dictionary.
	/// </summary>
	private NSDictionary keyboardSettings;

	/// <summary>
	/// Keys with flag 0x10 or 0x20, scanned by KeyPressAction to reset group mates and sticky keys.
	/// </summary>
	private List<KeyButton> toggleButtons;

	private UISegmentedControl contextControl;

	private UIButton dismissButton;

	private int buttonWidth;

	private int buttonHeight;

	private int buttonSpacing;

	private int buttonSpacingVertical;

	private int leftMargin;

	private int topMargin;

	/// <summary>
	/// Only overwritten when the plist has HomeIndicatorMargin; DoInit does not reset it.
	/// </summary>
	private int homeIndicatorMargin;

	private int viewHeight;

	private bool autoCenter;

	private UIColor buttonTextColor;

	private UIColor buttonBackgroundColor;

	/// <summary>
	/// Row count from MaxRow, used by UpdateFrameSize for the height.
	/// </summary>
	private int maxRow;

	/// <summary>
	/// Highest column index across pages; stays 0 when PageLayoutArray has fewer than two entries.
	/// </summary>
	private int maxColumn;

	private KeyboardSender keySender;

	/// <summary>
	/// Holds only KeyButtons; the dismiss button and segment control are kept apart so selection
	/// code can cast every entry.
	/// </summary>
	private List<UIButton> allButtons;

	/// <summary>
	/// Last portrait or landscape orientation seen; Unknown until the first such change.
	/// </summary>
	private UIDeviceOrientation lastDeviceOrientation;

	/// <summary>
	/// Registration token from NSNotificationCenter, replaced by DoInit and Reload and removed in
	/// Dispose.
	/// </summary>
	private NSObject orientationObserver;

	/// <summary>
	/// Carries the selected segment index of the context control.
	/// </summary>
	public event EventHandler<int> ContextButtonActionEvent;

	public event EventHandler DismissEvent;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public DataDrivenKeyboardView(string ResourceName, KeyboardSender KeySender, UIInterfaceOrientation Orientation, bool IsAccessory = false)
	{
		// DoInit must run first: it sets resourceName, loads rootDef and registers the orientation
		// observer that the following lines depend on.
		DoInit(ResourceName, KeySender);
		lastDeviceOrientation = UIDeviceOrientation.Unknown;
		string path = string.Format("{0}/{1}", NSBundle.MainBundle.BundlePath, $"{resourceName}.plist");
		// Reloads the same plist by bundle path, replacing the nested settings DoInit stored with
		// the root dictionary, which the reads below and ParseSettings expect.
		keyboardSettings = NSDictionary.FromFile(path);
		maxColumn = 0;
		NSArray pageLayout = (NSArray)keyboardSettings.ObjectForKey((NSString)"PageLayoutArray");
		// Example: PageLayoutArray [5, 3, 4] gives 5 + 4 - 1 = 8; with [5, 3] the second entry is
		// used, 5 + 3 - 1 = 7.
		if (pageLayout.Count > 1)
		{
			NSNumber firstPageColumns = pageLayout.GetItem<NSNumber>(0u);
			NSNumber lastPageColumns = pageLayout.GetItem<NSNumber>((pageLayout.Count > 2) ? 2u : 1u);
			maxColumn = firstPageColumns.Int32Value + ((lastPageColumns != null) ? lastPageColumns.Int32Value : 0) - 1;
		}
		// MaxRow and DismissButton are required; an absent key yields null and the Int32Value
		// access throws.
		maxRow = ((NSNumber)keyboardSettings.ValueForKey((NSString)"MaxRow")).Int32Value;
		GetKeyPosition(((NSNumber)keyboardSettings.ValueForKey((NSString)"DismissButton")).Int32Value, out var _, out var _);
		// Settings are parsed before key definitions because button frames and colors come from
		// the fields ParseSettings fills.
		ParseSettings(keyboardSettings);
		ParseKeyDefinitions(keyboardSettings);
		this.IsAccessory = IsAccessory;
		// The frame is sized before the context control is placed, since placement clamps to the
		// Bounds width.
		UpdateFrameSize();
		UpdateContextControlPosition();
	}

	public bool IsAccessory { get; protected set; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OrientationDidChange(NSNotification Notification)
	{
		// Only these three orientations trigger a rebuild; face up, face down, upside down and
		// unknown fall through.
		UIDeviceOrientation orientation = UIDevice.CurrentDevice.Orientation;
		if (orientation == UIDeviceOrientation.Portrait || orientation == UIDeviceOrientation.LandscapeLeft || orientation == UIDeviceOrientation.LandscapeRight)
		{
			Reload();
			lastDeviceOrientation = orientation;
			return;
		}
		// For any other orientation, the last accepted one is written back through the
		// "orientation" key of UIDevice, provided one has been recorded.
		orientation = lastDeviceOrientation;
		if (orientation != UIDeviceOrientation.Unknown)
		{
			UIDevice.CurrentDevice.SetValueForKey(NSNumber.FromInt32((int)orientation), new NSString("orientation"));
		}
	}

	/// <summary>
	/// Returning true lets UIDevice.PlayInputClick sound while this view is shown as an input view.
	/// </summary>
	[Export("enableInputClicksWhenVisible")]
	public bool EnableInputClicksWhenVisible
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearSelectedKeys()
	{
		// Relies on allButtons holding only KeyButtons.
		foreach (UIButton allButton in allButtons)
		{
			(allButton as KeyButton).Selected = false;
		}
	}

	public List<KeyInfo> GetSelectedKeys()
	{
		// A selected button without a Key reports WinKeyCode 0.
		return allButtons.OfType<KeyButton>().Where((KeyButton x) => x.Selected).Select((KeyButton x) => new KeyInfo { WinKeyCode = x.Key?.KeyCode ?? 0, Row = x.Row, Column = x.Column }).ToList();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ApplySelectedKeys(List<KeyInfo> keys)
	{
		// Each KeyInfo selects at most the first button at its row and column; unmatched positions
		// are skipped and earlier selections are not cleared.
		foreach (KeyInfo key in keys)
		{
			int Row = key.Row;
			int column = key.Column;
			foreach (UIButton current in allButtons.Where((UIButton x) => (x as KeyButton).Row == Row && (x as KeyButton).Column == column))
			{
				((KeyButton)current).Selected = true;
				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SelectContextButton(int Id)
	{
		// Requires the segment control to exist, which happens only when the plist has
		// ContextSegments.
		contextControl.SelectedSegment = Id;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LayoutSubviews()
	{
		base.LayoutSubviews();
	}

	protected override void Dispose(bool disposing)
	{
		// Removing the observer keeps the notification center from calling OrientationDidChange on
		// a disposed view.
		if (orientationObserver != null)
		{
			NSNotificationCenter.DefaultCenter.RemoveObserver(orientationObserver);
		}
		base.Dispose(disposing);
	}

	public override bool Hidden
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Showing the view drops any earlier selection; hiding leaves it in place.
			if (!value)
			{
				ClearSelectedKeys();
			}
			base.Hidden = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LoadResource()
	{
		// The old segment control and dismiss button are taken off because ParseKeyDefinitions
		// creates and adds new ones; frame size is not recomputed here, Reload does that
		// afterwards.
		contextControl?.RemoveFromSuperview();
		dismissButton?.RemoveFromSuperview();
		DoInit(resourceName, keySender);
		keyboardSettings = rootDef;
		ParseSettings(keyboardSettings);
		ParseKeyDefinitions(keyboardSettings);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void DoInit(string ResourceName, KeyboardSender KeySender)
	{
		resourceName = ResourceName;
		keyDefinitionsParsed = false;
		keySender = KeySender;
		autoCenter = false;
		BackgroundColor = null;
		contextControl = null;
		dismissButton = null;
		toggleButtons = new List<KeyButton>();
		allButtons = new List<UIButton>();
		// PathForResource resolves resourceName plus ".plist"; the root must contain
		// KeyDefinitions for ParseKeyDefinitions to iterate.
		rootDef = NSDictionary.FromFile(NSBundle.MainBundle.PathForResource(resourceName, "plist"));
		keyDefinitions = (NSArray)rootDef.ObjectForKey((NSString)"KeyDefinitions");
		keyboardSettings = (NSDictionary)rootDef.ObjectForKey((NSString)"KeyboardSettings");
		// Removing the previous observer before adding keeps a single registration per view, so
		// one notification does not rebuild twice.
		if (orientationObserver != null)
		{
			NSNotificationCenter.DefaultCenter.RemoveObserver(orientationObserver);
		}
		orientationObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("UIDeviceOrientationDidChangeNotification"), OrientationDidChange);
		// Autorotation stays on when Info.plist lists no supported orientations; otherwise it is
		// on only if one of the four recognized strings appears. Example: only
		// "UIInterfaceOrientationPortrait" gives Portrait, nonzero, so true; an empty array gives
		// false.
		bool shouldAutorotate = true;
		if (NSBundle.MainBundle.InfoDictionary.ContainsKey((NSString)"UISupportedInterfaceOrientations"))
		{
			UIInterfaceOrientationMask supportedOrientations = 0;
			{
				foreach (NSString key in NSBundle.MainBundle.InfoDictionary.ObjectForKey((NSString)"UISupportedInterfaceOrientations") as NSArray)
				{
					switch (key.ToString())
					{
					case "UIInterfaceOrientationPortrait":
						supportedOrientations |= UIInterfaceOrientationMask.Portrait;
						break;
					case "UIInterfaceOrientationLandscapeLeft":
						supportedOrientations |= UIInterfaceOrientationMask.LandscapeLeft;
						break;
					case "UIInterfaceOrientationLandscapeRight":
						supportedOrientations |= UIInterfaceOrientationMask.LandscapeRight;
						break;
					case "UIInterfaceOrientationPortraitUpsideDown":
						supportedOrientations |= UIInterfaceOrientationMask.PortraitUpsideDown;
						break;
					}
				}
			}
			shouldAutorotate = (supportedOrientations & UIInterfaceOrientationMask.All) != 0;
		}
		// A null sender is allowed here, though KeyPressAction later uses it without a check.
		if (KeySender != null)
		{
			KeySender.ShouldAutorotate = shouldAutorotate;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Reload()
	{
		// Removes every subview except the current segment control and dismiss button; after a
		// removal the index steps back because the remaining views shift down one slot.
		int index = 0;
		while (true)
		{
			if (index < Subviews.Length)
			{
				if (Subviews[index].Handle != contextControl?.Handle)
				{
					// dismissButton is dereferenced without a null check, so Reload expects
					// ParseKeyDefinitions to have run.
					if (Subviews[index].Handle != dismissButton.Handle)
					{
						Subviews[index].RemoveFromSuperview();
						index--;
					}
				}
				index++;
				continue;
			}
			break;
		}
		toggleButtons.Clear();
		allButtons.Clear();
		NSNotificationCenter.DefaultCenter.RemoveObserver(orientationObserver);
		orientationObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("UIDeviceOrientationDidChangeNotification"), OrientationDidChange);
		// LoadResource then replaces the kept segment control and dismiss button, and the two
		// calls after it resize the view and reposition them.
		LoadResource();
		UpdateFrameSize();
		UpdateContextControlPosition();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void KeyPressAction(object sender, EventArgs e)
	{
		// Ignores taps from anything but a KeyButton that has a Key.
		if (!(sender is KeyButton keyButton) || keyButton.Key == null)
		{
			return;
		}
		// Flag 0x20 is tested before 0x10, so a key with both bits acts as a group member: the
		// active button of the same ToggleGroup is reset, this one becomes 1, and a full down/up
		// is sent. Tapping the active member resets and re-sets itself.
		if ((keyButton.Key.Flags & 0x20) == 32)
		{
			KeyButton current = toggleButtons.FirstOrDefault((KeyButton x) => x.ToggleGroup == keyButton.Key.ToggleGroup && x.ToggleState != 0);
			if (current != null && current.ToggleState != 0)
			{
				current.ToggleState = 0;
			}
			keyButton.ToggleState = 1;
			keySender.MayRepeat = false;
			keySender.PressDown((ushort)keyButton.Key.KeyCode, null, isPersistent: true);
			keySender.PressUp((ushort)keyButton.Key.KeyCode, null);
		}
		else if ((keyButton.Key.Flags & 0x10) == 16)
		{
			// Flag 0x10 cycles 0 → 2 → 1 → 0: the first tap sends down and up and marks it sticky,
			// the second sends only a down and locks it, the third sends the up and releases it.
			switch (keyButton.ToggleState)
			{
			case 0:
				keySender.MayRepeat = false;
				keySender.PressDown((ushort)keyButton.Key.KeyCode, null, isPersistent: true);
				keySender.PressUp((ushort)keyButton.Key.KeyCode, null);
				keyButton.ToggleState = 2;
				break;
			case 2:
				keySender.MayRepeat = false;
				keySender.PressDown((ushort)keyButton.Key.KeyCode, null);
				keyButton.ToggleState = 1;
				break;
			default:
				keySender.MayRepeat = false;
				keySender.PressUp((ushort)keyButton.Key.KeyCode, null);
				keyButton.ToggleState = 0;
				break;
			}
		}
		else
		{
			// Ordinary keys may repeat; after the press every sticky (state 2) toggle returns to
			// 0, so a sticky modifier covers one following key while a locked one (state 1) stays.
			keySender.MayRepeat = true;
			keySender.PressDown((ushort)keyButton.Key.KeyCode, null, isPersistent: true);
			foreach (KeyButton sticky in toggleButtons.Where((KeyButton x) => x.ToggleState == 2))
			{
				sticky.ToggleState = 0;
			}
		}
		// The sound plays for any key type that names a ClickSound.
		if (keyButton.KeyStyle.ClickSound != null)
		{
			Sound.Load(keyButton.KeyStyle.ClickSound).Play();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnContextButtonAction(object sender, EventArgs e)
	{
		NotifyContextButtonActionEvent((int)contextControl.SelectedSegment);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnDismissButtonAction(object sender, EventArgs e)
	{
		NotifyDismissEvent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void GetKeyPosition(int KeyTag, out int Row, out int Column)
	{
		// Example: tag 3012 gives Column 12 and Row 3, so columns must stay below 1000.
		Column = KeyTag % 1000;
		Row = (KeyTag - Column) / 1000;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ParseSettings(NSDictionary PropertyDict)
	{
		// ButtonHeight, ButtonWidth, ButtonSpacing, StartX, StartY and ViewHeight are required
		// numbers; a missing one throws on Int32Value.
		buttonHeight = ((NSNumber)PropertyDict.ObjectForKey((NSString)"ButtonHeight")).Int32Value;
		buttonWidth = ((NSNumber)PropertyDict.ObjectForKey((NSString)"ButtonWidth")).Int32Value;
		buttonSpacing = ((NSNumber)PropertyDict.ObjectForKey((NSString)"ButtonSpacing")).Int32Value;
		// Vertical spacing falls back to the horizontal ButtonSpacing.
		buttonSpacingVertical = ((PropertyDict.ObjectForKey((NSString)"ButtonSpacingVertical") == null) ? buttonSpacing : ((NSNumber)PropertyDict.ObjectForKey((NSString)"ButtonSpacingVertical")).Int32Value);
		leftMargin = ((NSNumber)PropertyDict.ObjectForKey((NSString)"StartX")).Int32Value;
		topMargin = ((NSNumber)PropertyDict.ObjectForKey((NSString)"StartY")).Int32Value;
		viewHeight = ((NSNumber)PropertyDict.ObjectForKey((NSString)"ViewHeight")).Int32Value;
		if (PropertyDict.ObjectForKey((NSString)"HomeIndicatorMargin") != null)
		{
			homeIndicatorMargin = ((NSNumber)PropertyDict.ObjectForKey((NSString)"HomeIndicatorMargin")).Int32Value;
		}
		// AutoCenter is false when absent.
		autoCenter = PropertyDict.ObjectForKey((NSString)"AutoCenter") != null && ((NSNumber)PropertyDict.ValueForKey((NSString)"AutoCenter")).BoolValue;
		// Defaults are white text, black buttons and a clear view background.
		ExtractColorSetting(PropertyDict, "ButtonTextColor", UIColor.White, out buttonTextColor);
		ExtractColorSetting(PropertyDict, "ButtonColor", UIColor.Black, out buttonBackgroundColor);
		ExtractColorSetting(PropertyDict, "BackgroundColor", UIColor.Clear, out var OutColor);
		BackgroundColor = OutColor;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ExtractColorSetting(NSDictionary KeyboardSettings, string KeyName, UIColor DefaultColor, out UIColor OutColor)
	{
		// When the key is present all four components must be numbers; they go straight to
		// FromRGBA, which works in the 0–1 range, so values like 255 are not rescaled.
		if (KeyboardSettings.ObjectForKey((NSString)KeyName) != null)
		{
			NSDictionary color = (NSDictionary)KeyboardSettings.ObjectForKey((NSString)KeyName);
			double red = ((NSNumber)color.ObjectForKey((NSString)"Red")).DoubleValue;
			double green = ((NSNumber)color.ObjectForKey((NSString)"Green")).DoubleValue;
			double blue = ((NSNumber)color.ObjectForKey((NSString)"Blue")).DoubleValue;
			double alpha = ((NSNumber)color.ObjectForKey((NSString)"Alpha")).DoubleValue;
			OutColor = UIColor.FromRGBA((NFloat)red, (NFloat)green, (NFloat)blue, (NFloat)alpha);
		}
		else
		{
			OutColor = DefaultColor;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ParseKeyDefinitions(NSDictionary PropertyDict)
	{
		keyDefinitionsParsed = false;
		// Iterates the keyDefinitions field set by DoInit; PropertyDict is consulted only for
		// ContextSegments.
		foreach (NSDictionary definition in keyDefinitions.Cast<NSDictionary>())
		{
			GetKeyPosition(((NSNumber)definition.ObjectForKey((NSString)"Tag")).Int32Value, out var Row, out var Column);
			// Missing or non-numeric fields read as 0.
			int Value(string Name) => (definition.ObjectForKey((NSString)Name) as NSNumber)?.Int32Value ?? 0;
			// Frame example: StartX 4, ButtonWidth 40, ButtonSpacing 2, Column 3 gives x = 4 + 3 *
			// 42 = 130; StartY 10, ButtonHeight 30, vertical spacing 5, Row 2 gives y = 10 + 2 *
			// 35 = 80.
			KeyButton keyButton = new KeyButton(UIButtonType.Custom)
			{
				Key = new KeyDefinition { KeyCode = Value("KeyCode"), Flags = Value("Flags"), ToggleGroup = Value("ToggleGroup") },
				KeyStyle = new KeyStyle { ClickSound = definition.ObjectForKey((NSString)"ClickSound")?.ToString() },
				Row = Row,
				Column = Column,
				BackgroundColor = buttonBackgroundColor,
				Frame = new CGRect(leftMargin + Column * (buttonWidth + buttonSpacing), topMargin + Row * (buttonHeight + buttonSpacingVertical), buttonWidth, buttonHeight)
			};
			keyButton.SetTitle(definition.ObjectForKey((NSString)"Title")?.ToString(), UIControlState.Normal);
			keyButton.SetTitleColor(buttonTextColor, UIControlState.Normal);
			// This handler runs alongside the highlight handlers that KeyButton adds to itself.
			keyButton.TouchUpInside += KeyPressAction;
			// Mask 0x30 covers both toggle kinds, 0x10 and 0x20.
			if ((keyButton.Key.Flags & 0x30) != 0)
			{
				toggleButtons.Add(keyButton);
			}
			allButtons.Add(keyButton);
			AddSubview(keyButton);
		}
		if (PropertyDict.ObjectForKey((NSString)"ContextSegments") is NSArray segments)
		{
			contextControl = new UISegmentedControl(segments.Select((NSObject x) => x.ToString()).ToArray()) { SelectedSegment = 0 };
			contextControl.ValueChanged += OnContextButtonAction;
			AddSubview(contextControl);
		}
		// A dismiss button is created on every parse, whether or not DismissButton is set.
		dismissButton = new DismissButton(buttonTextColor);
		dismissButton.TouchUpInside += OnDismissButtonAction;
		AddSubview(dismissButton);
		keyDefinitionsParsed = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NotifyContextButtonActionEvent(int Id)
	{
		ContextButtonActionEvent?.Invoke(this, Id);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void NotifyDismissEvent()
	{
		DismissEvent?.Invoke(this, new EventArgs());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateContextControlPosition()
	{
		if (contextControl != null)
		{
			// Width is clamped to the view width; the center puts the left edge at x = 10 and the
			// top edge one point below viewHeight + topMargin. Example: fitted size 200 by 28
			// gives center (110, viewHeight + topMargin + 15).
			CGSize size = contextControl.SizeThatFits(CGSize.Empty);
			int width = ((size.Width > base.Bounds.Width) ? ((int)base.Bounds.Width) : ((int)size.Width));
			contextControl.Center = new CGPoint(width / 2f + 10f, viewHeight + topMargin + (int)size.Height / 2f + 1f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateDismissControlPosition()
	{
		if (dismissButton != null)
		{
			dismissButton.SizeToFit();
			// On iOS 12 and later the button is right-aligned 24 points from the edge; earlier
			// versions center it. Example: bounds 320 and button 60 wide give x = 236, or 130
			// before iOS 12.
			int x = ((NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major >= 12) ? ((int)(base.Bounds.Width - dismissButton.Bounds.Width) - 24) : ((int)(base.Bounds.Width - dismissButton.Bounds.Width) / 2));
			// DismissButton's own LayoutSubviews later resizes it to its content plus 24 by 14,
			// keeping this origin.
			dismissButton.Frame = new CGRect(x, viewHeight + topMargin, dismissButton.Bounds.Width + 24f, dismissButton.Bounds.Height + 10f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateFrameSize()
	{
		// The root must contain a nested "KeyboardSettings" dictionary, otherwise the
		// DismissButton lookup below runs on null and throws.
		NSDictionary settings = (NSDictionary)keyboardSettings.ObjectForKey((NSString)"KeyboardSettings");
		// With no shared application the frame is left untouched.
		if (UIApplication.SharedApplication != null)
		{
			// Reserves 40 points below the keys when the nested settings define DismissButton.
			int dismissButtonHeight = ((settings.ObjectForKey((NSString)"DismissButton") != null) ? 40 : 0);
			int homeIndicatorHeight = ((keyboardSettings.ObjectForKey((NSString)"HomeIndicatorMargin") != null) ? ((NSNumber)keyboardSettings.ObjectForKey((NSString)"HomeIndicatorMargin")).Int32Value : 0);
			CGRect frame = Frame;
			NSDictionary widthMultipliers = keyboardSettings.ObjectForKey((NSString)"RelativeWidthMultipliers") as NSDictionary;
			// Without RelativeWidthMultipliers: maxColumn 8, width 40, spacing 2, margin 4 gives
			// (360 + 16 + 8) * 2 = 768. With them, width is (sum of their integer values * 2 - 1)
			// times the screen width, so a sum of 1 gives one screen width.
			int width = ((widthMultipliers == null) ? (((maxColumn + 1) * buttonWidth + maxColumn * buttonSpacing + leftMargin * 2) * 2) : ((int)((widthMultipliers.Values.Cast<NSNumber>().Sum((NSNumber x) => x.Int32Value) * 2 - 1) * UIScreen.MainScreen.Bounds.Width)));
			frame.Width = width;
			// Example: maxRow 4, ButtonHeight 30, vertical spacing 5, StartY 10, dismiss 40, no
			// home margin gives 4 * 35 + 10 + 40 + 0 - 5 = 185; the trailing spacing after the
			// last row is subtracted.
			frame.Height = maxRow * (buttonHeight + buttonSpacingVertical) + topMargin + dismissButtonHeight + homeIndicatorHeight - buttonSpacingVertical;
			Frame = frame;
			// Placement runs after Frame is set because both helpers read Bounds.
			UpdateDismissControlPosition();
			UpdateContextControlPosition();
		}
	}
}
