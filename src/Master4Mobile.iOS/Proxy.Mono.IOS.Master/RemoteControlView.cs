/*
 * Shows the remote screen inside a scroll view and turns touch gestures into pointer events for
 * the remote host. Drawing goes through an RCLayer tied to the PrxGraphicsDisplayIOS and placed in
 * a content view. Clicks, drags and moves go through the OutboundManager, in coordinates mapped by
 * that layer. In trackpad mode panning moves a pointer relative to where it was and taps click at
 * the pointer; in touch-screen mode taps and holds act where the finger is. Display must be set
 * before AddContentView, which creates the layer and subviews that most setters and handlers then
 * use. In playback mode taps toggle the playback controls, and their events are relayed as this
 * view's own events.
 */
#nullable enable

using System;
using System.Diagnostics;
using CoreGraphics;
using UIKit;
using Tizen = Proxy.Mono.LogServices.Tizen;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.NetClient;
using Foundation;
using ObjCRuntime;

namespace Proxy.Mono.IOS.Master
{
    [Register("RemoteControlView")]
    public partial class RemoteControlView : UIScrollView
    {
        public event EventHandler ResumePlayback;
        public event EventHandler PausePlayback;
        public event EventHandler<PlaybackSpeedEnum> PlaybackSpeedChanged;
        public event EventHandler<Double> PlaybackPositionChanged;

        private UITapGestureRecognizer tapGesture;
        private UITapGestureRecognizer tapGestureTwoFinger;
        private UITapGestureRecognizer tapGestureThreeFinger;
        private UILongPressGestureRecognizer clickAndDragGesture;
        private UIPanGestureRecognizer panForMouseMovementGesture;
        private UILongPressGestureRecognizer rightClickGesture;
        /// <summary>
        /// Decides whether taps and holds act at the finger (TouchScreen) or at the pointer, which
        /// panning moves (Trackpad).
        /// </summary>
        private PointerModeEnum pointerMode;
        private PointerPopupView.MouseButtons clickAndDragMouseButtonInProgress;
        private PlaybackControlsView playbackControls;
        private OutboundManager outboundManager;
        /// <summary>
        /// Last touch point in view coordinates; VisualizeTouchPoint draws the indicator here, so
        /// it is set before each call.
        /// </summary>
        private CGPoint lastPointerTouchLocation;
        private CGPoint lastTapLocation;
        private RCLayer rcLayer;
        private UIView contentView;
        /// <summary>
        /// Red view placed over the host pointer location; hidden in view-only mode.
        /// </summary>
        private UIImageView hostMouseTracker;
        private TouchIndicatorView touchIndicator;
        private KeyMapper keyMapper;
        private KeyboardSender keySender;
        private bool viewOnlyMode;
        private bool playbackMode;
        /// <summary>
        /// Whether playback was running when a position drag began; decides whether a finished seek
        /// or a cancelled drag resumes playback.
        /// </summary>
        private bool resumeAfterSeek;
        private PrxGraphicsDisplayIOS display;

        public RemoteControlView() : base()
        {
            DoInit();
        }

        /// <summary>
        /// Both constructors run DoInit, so a view made in code and one made from a native handle
        /// get the same gestures.
        /// </summary>
        public RemoteControlView(NativeHandle Handle) : base(Handle)
        {
            DoInit();
        }

        public enum PointerModeEnum
        {
            Trackpad,
            TouchScreen
        }

        /// <summary>
        /// Starts in trackpad mode and attaches six recognizers through the property setters, each
        /// of which enables and adds its value. The one-, two- and three-finger taps share
        /// TapAction and are told apart by their touch count. A half-second hold gives a right
        /// click, a three-second hold starts a left-button drag, and the pan moves the pointer.
        /// </summary>
        private void DoInit()
        {
            pointerMode = PointerModeEnum.Trackpad;
            TapGesture = new UITapGestureRecognizer(TapAction) { NumberOfTapsRequired = 1, NumberOfTouchesRequired = 1 };
            Tap2FingerGesture = new UITapGestureRecognizer(TapAction) { NumberOfTapsRequired = 1, NumberOfTouchesRequired = 2 };
            Tap3FingerGesture = new UITapGestureRecognizer(TapAction) { NumberOfTapsRequired = 1, NumberOfTouchesRequired = 3 };
            ClickAndDragGesture = new UILongPressGestureRecognizer(ClickAndDragAction) { NumberOfTouchesRequired = 1, MinimumPressDuration = 3.0f };
            RightClickGesture = new UILongPressGestureRecognizer(LongPressAction) { NumberOfTouchesRequired = 1, MinimumPressDuration = 0.5f };
            PanForMouseMovementGesture = new UIPanGestureRecognizer(MovePointer);
        }

        /// <summary>
        /// Must run after Display is set, since the content view is sized from display.Width and
        /// display.Height. The layer gets the current playback mode and outbound manager, then is
        /// registered with the display both as a render surface and as a screen layer.
        /// </summary>
        public void AddContentView()
        {
            contentView = new UIView();
            contentView.BackgroundColor = UIColor.Black;
            contentView.Frame = new CGRect(0, 0, display.Width, display.Height);

            rcLayer = new RCLayer();
            rcLayer.Display = display;
            rcLayer.PlaybackMode = playbackMode;
            rcLayer.OutboundManager = outboundManager;

            display.AddRenderSurface(rcLayer);
            display.Screen.AddLayer(rcLayer);

            display.SetFullScreen(contentView);

            hostMouseTracker = new UIImageView();
            hostMouseTracker.BackgroundColor = UIColor.FromRGBA(250, 20, 20, 255);
            hostMouseTracker.Hidden = viewOnlyMode;

            touchIndicator = new TouchIndicatorView { BackgroundColor = UIColor.Clear, Hidden = true };

            // Added in this order, the touch indicator sits above the host pointer marker, which
            // sits above the content.
            AddSubviews(new UIView[] { ContentView, hostMouseTracker, touchIndicator });
        }

        public UIView ContentView
        {
            get => contentView;
        }

        public CoreAnimation.CALayer RCLayer
        {
            get => rcLayer;
        }

        public PrxGraphicsDisplayIOS Display
        {
            set => display = value;
        }

        public KeyMapper KeyMapper
        {
            set => keyMapper = value;
        }

        public KeyboardSender KeySender
        {
            set => keySender = value;
        }

        /// <summary>
        /// If the layer does not exist yet, AddContentView passes the stored manager on when it
        /// creates it.
        /// </summary>
        public OutboundManager RCOutboundManager
        {
            set
            {
                outboundManager = value;
                if(rcLayer != null)
                {
                    rcLayer.OutboundManager = outboundManager;
                }
            }
        }

        /// <summary>
        /// Uses the drag and pan recognizers and hostMouseTracker, so DoInit and AddContentView
        /// must have run. View-only detaches the drag and pan recognizers; taps and holds stay
        /// attached, but their handlers check the flag. Leaving view-only reattaches the pan only
        /// in trackpad mode.
        /// </summary>
        public bool ViewOnlyMode
        {
            set
            {
                viewOnlyMode = value;
                if(viewOnlyMode == true)
                {
                    clickAndDragGesture.Enabled = false;
                    RemoveGestureRecognizer(clickAndDragGesture);
                    panForMouseMovementGesture.Enabled = false;
                    RemoveGestureRecognizer(panForMouseMovementGesture);
                    hostMouseTracker.Hidden = true;
                }
                else
                {
                    clickAndDragGesture.Enabled = true;
                    AddGestureRecognizer(clickAndDragGesture);
                    panForMouseMovementGesture.Enabled = true;
                    if (pointerMode == PointerModeEnum.Trackpad)
                        AddGestureRecognizer(panForMouseMovementGesture);
                    hostMouseTracker.Hidden = false;
                }
            }
        }

        /// <summary>
        /// Writes through to rcLayer at once, so AddContentView must have run first; the stored
        /// flag also steers TapAction and any later layer creation.
        /// </summary>
        public bool PlaybackMode
        {
            set
            {
                playbackMode = value;
                rcLayer.PlaybackMode = playbackMode;
            }
        }

        /// <summary>
        /// Like PlaybackMode, this and the next two setters write straight to the layer and need
        /// AddContentView to have run.
        /// </summary>
        public double PlaybackPosition
        {
            set => rcLayer.PlaybackPosition = value;
        }

        public double SessionLength
        {
            set => rcLayer.SessionLength = value;
        }

        public PlaybackStateEnum PlaybackState
        {
            set => rcLayer.PlaybackState = value;
        }

        /// <summary>
        /// Switching to trackpad removes the drag recognizer and adds the pan; switching to touch
        /// screen removes the pan and adds the drag recognizer.
        /// </summary>
        public PointerModeEnum PointerMode
        {
            set
            {
                pointerMode = value;
                if (value == PointerModeEnum.Trackpad)
                {
                    CleanupTouchScreenPointerMode();
                    SetupTrackpadPointerMode();
                }
                else
                {
                    CleanupTrackpadPointerMode();
                    SetupTouchScreenPointerMode();
                }
            }
        }

        /// <summary>
        /// Keeps the content at the display's size and the touch indicator over the same area
        /// whenever the view lays out.
        /// </summary>
        public override void LayoutSubviews()
        {
            contentView.Frame = new CGRect(0, 0, display.Width, display.Height);
            touchIndicator.Frame = contentView.Frame;
        }

        /// <summary>
        /// Called once a seek is done: clears the picture to black and, unless DoNotResume is true,
        /// resumes if playback was running when the slider drag began. Does nothing outside
        /// playback mode.
        /// </summary>
        public void ProcessSeekComplete(bool DoNotResume = false)
        {
            if (playbackMode)
            {
                rcLayer.ClearToBlack();
                if (DoNotResume == false)
                {
                    if (resumeAfterSeek == true)
                    {
                        playbackControls.PlaybackPaused = false;

                        rcLayer.PlaybackState = PlaybackStateEnum.Playing;
                    }
                }
            }
        }

        /// <summary>
        /// In playback mode any tap only shows or hides the playback controls; in view-only mode
        /// taps do nothing.
        /// </summary>
        private void TapAction(UITapGestureRecognizer sender)
        {
            lastTapLocation = sender.LocationInView(this);

            if (playbackMode == true)
                TogglePlaybackControls();
            else if (!viewOnlyMode)
            {
                // One, two or three fingers: a left, right or middle click, where the pointer is (trackpad) or where the finger is (touchscreen)
                var button = sender.NumberOfTouchesRequired == 3 ? PointerPopupView.MouseButtons.Middle
                    : sender.NumberOfTouchesRequired == 2 ? PointerPopupView.MouseButtons.Right : PointerPopupView.MouseButtons.Left;
                // Recorded so VisualizeTouchPoint marks the tap even in trackpad mode, where the
                // click itself goes to the pointer. For example, a two-finger tap in trackpad mode
                // sends a right press and release at the pointer, not at the fingers.
                lastPointerTouchLocation = lastTapLocation;
                var position = pointerMode == PointerModeEnum.TouchScreen
                    ? rcLayer.MapTouchCoordinateToRemote(lastTapLocation)
                    : rcLayer.MapMouseCoordinateToRemote(rcLayer.MousePointerLocation);
                VisualizeTouchPoint();
                // Press and release are sent back to back, so a tap is a complete click with no
                // hold.
                outboundManager.SendPointerPress(position, button, PointerPopupView.MouseButtons.None);
                outboundManager.SendPointerRelease(position, button, PointerPopupView.MouseButtons.None);
            }
        }

        /// <summary>
        /// Acts only when the hold begins. In trackpad mode the pointer first jumps to the finger,
        /// so in both modes the right-button press and release land at the same mapped point under
        /// the finger.
        /// </summary>
        private void LongPressAction(UILongPressGestureRecognizer sender)
        {
            if ((sender.State == UIGestureRecognizerState.Began) && (!viewOnlyMode))
            {
                lastPointerTouchLocation = sender.LocationInView(this);

                VisualizeTouchPoint();

                if (pointerMode == PointerModeEnum.Trackpad)
                    rcLayer.MoveToPoint(lastPointerTouchLocation);

                hostMouseTracker.Center = rcLayer.MousePointerLocation;

                outboundManager.SendPointerPress(pointerMode == PointerModeEnum.TouchScreen
                    ? rcLayer.MapTouchCoordinateToRemote(lastPointerTouchLocation)
                    : rcLayer.MapMouseCoordinateToRemote(rcLayer.MousePointerLocation),
                        PointerPopupView.MouseButtons.Right,
                        PointerPopupView.MouseButtons.None);

                sender.State = UIGestureRecognizerState.Ended;

                outboundManager.SendPointerRelease(pointerMode == PointerModeEnum.TouchScreen
                    ? rcLayer.MapTouchCoordinateToRemote(lastPointerTouchLocation)
                    : rcLayer.MapMouseCoordinateToRemote(rcLayer.MousePointerLocation),
                        PointerPopupView.MouseButtons.Right,
                        PointerPopupView.MouseButtons.None);
            }
        }

        /// <summary>
        /// Moves the host pointer marker to the local pointer and sends its remote-mapped position;
        /// the sender is not used.
        /// </summary>
        private void PointerMovementAction(NSObject sender)
        {
            hostMouseTracker.Center = rcLayer.MousePointerLocation;

            outboundManager.SendPointerMove(rcLayer.MapMouseCoordinateToRemote(rcLayer.MousePointerLocation));
        }

        /// <summary>
        /// Every state but Ended and Cancelled, Began included, sends a left-button drag to the
        /// current point. Ended or Cancelled sends the left-button release at the last finger
        /// point. In trackpad mode the pointer follows the finger throughout.
        /// </summary>
        private void ClickAndDragAction(UILongPressGestureRecognizer sender)
        {
            if (!viewOnlyMode)
            {
                if (sender.State != UIGestureRecognizerState.Ended && sender.State != UIGestureRecognizerState.Cancelled)
                {
                    lastPointerTouchLocation = sender.LocationInView(this);

                    VisualizeTouchPoint();

                    if (pointerMode == PointerModeEnum.Trackpad)
                        rcLayer.MoveToPoint(lastPointerTouchLocation);

                    hostMouseTracker.Center = rcLayer.MousePointerLocation;

                    outboundManager.SendPointerDrag(pointerMode == PointerModeEnum.TouchScreen
                        ? rcLayer.MapTouchCoordinateToRemote(lastPointerTouchLocation)
                        : rcLayer.MapMouseCoordinateToRemote(rcLayer.MousePointerLocation),
                        PointerPopupView.MouseButtons.Left, PointerPopupView.MouseButtons.None
                        );
                }
                else
                {
                    lastPointerTouchLocation = sender.LocationInView(this);

                    if (pointerMode == PointerModeEnum.Trackpad)
                        rcLayer.MoveToPoint(lastPointerTouchLocation);

                    hostMouseTracker.Center = rcLayer.MousePointerLocation;

                    outboundManager.SendPointerRelease(pointerMode == PointerModeEnum.TouchScreen
                        ? rcLayer.MapTouchCoordinateToRemote(lastPointerTouchLocation)
                        : rcLayer.MapMouseCoordinateToRemote(rcLayer.MousePointerLocation),
                        PointerPopupView.MouseButtons.Left, PointerPopupView.MouseButtons.None
                        );
                }
            }
        }

        /// <summary>
        /// Pause acts only when the controls are not already paused. Any other speed resumes first
        /// if the controls show paused, then reports the speed; either way the layer ends in
        /// Playing. Each branch that acts raises PlaybackSpeedChanged with the chosen speed.
        /// </summary>
        public void OnPlaybackControlsSpeedChanged(object sender, PlaybackSpeedEnum e)
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> OnPlaybackControlsSpeedChanged");

            switch (e)
            {
                case PlaybackSpeedEnum.Pause:
                    if (playbackControls.PlaybackPaused == false)
                    {
                        Tizen.Log.Debug("PrxRemoteControlView", "Speed pause");

                        NotifyPausePlayback();

                        NotifyPlaybackSpeedChanged(e);

                        // NotifyPausePlayback already set Paused; this sets it again after the
                        // speed handlers have run.
                        rcLayer.PlaybackState = PlaybackStateEnum.Paused;
                    }
                    break;
                default:
                    if (playbackControls.PlaybackPaused == true)
                    {
                        Tizen.Log.Debug("PrxRemoteControlView", "Speed start");

                        NotifyResumePlayback();

                        NotifyPlaybackSpeedChanged(e);

                        rcLayer.PlaybackState = PlaybackStateEnum.Playing;
                    }
                    else
                    {
                        Tizen.Log.Debug("PrxRemoteControlView", "Speed normal");

                        NotifyPlaybackSpeedChanged(e);

                        rcLayer.PlaybackState = PlaybackStateEnum.Playing;
                    }
                    break;
            }

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> OnPlaybackControlsSpeedChanged");
        }

        public void OnPlaybackControlsPlay(object sender, EventArgs e)
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> OnPlaybackControlsPlay");

            NotifyResumePlayback();

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> OnPlaybackControlsPlay");
        }

        public void OnPlaybackControlsPause(object sender, EventArgs e)
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> OnPlaybackControlsPause");

            NotifyPausePlayback();

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> OnPlaybackControlsPause");
        }

        /// <summary>
        /// Records whether playback was running so the seek or cancel that follows knows whether to
        /// resume.
        /// </summary>
        public void OnPlaybackControlsPositionSliderDragBegin(object sender, bool WasPlaying)
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> OnPlaybackControlsPositionSliderDragBegin");

            resumeAfterSeek = WasPlaying;

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> OnPlaybackControlsPositionSliderDragBegin");
        }

        /// <summary>
        /// Only reports the target position; resuming happens later in ProcessSeekComplete.
        /// </summary>
        public void OnPlaybackControlsPositionSliderDragEnd(object sender, double e)
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> OnPlaybackControlsPositionSliderDragEnd");

            NotifyPlaybackPositionChanged(e);

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> OnPlaybackControlsPositionSliderDragEnd");
        }

        /// <summary>
        /// A cancelled drag resumes here directly, since this path raises no position change and so
        /// no seek follows.
        /// </summary>
        public void OnPlaybackControlsPositionSliderDragCancel(object sender, EventArgs e)
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> OnPlaybackControlsPositionSliderDragCancel");

            if (resumeAfterSeek == true)
            {
                playbackControls.PlaybackPaused = false;

                rcLayer.PlaybackState = PlaybackStateEnum.Playing;
            }

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> OnPlaybackControlsPositionSliderDragCancel");
        }

        /// <summary>
        /// Relative pointer motion: the pan's translation since the last reset is divided by
        /// display.Scale and added to the pointer layer's position. The translation is then reset
        /// to zero so the next callback carries only new movement. For example, at a scale of 2 a
        /// pan of (10, -4) moves the pointer by (5, -2).
        /// </summary>
        private void MovePointer(UIGestureRecognizer Gesture)
        {
            UIPanGestureRecognizer pan = Gesture as UIPanGestureRecognizer;

            if (pan != null)
            {
                lastPointerTouchLocation = pan.TranslationInView(this);
                Double moveLocationX = lastPointerTouchLocation.X / display.Scale;
                Double moveLocationY = lastPointerTouchLocation.Y / display.Scale;

                rcLayer.PointerLayer.Position = new CGPoint(rcLayer.PointerLayer.Position.X + moveLocationX, rcLayer.PointerLayer.Position.Y + moveLocationY);
                pan.SetTranslation(new CGPoint(0, 0), this);

                hostMouseTracker.Center = rcLayer.MousePointerLocation;

                PointerMovementAction(this);
            }
        }

        /// <summary>
        /// Absolute counterpart of MovePointer: moves the pointer straight to a tap's location,
        /// updates the marker and sends the move.
        /// </summary>
        private void MovePointerAbsolute(UIGestureRecognizer Gesture)
        {
            UITapGestureRecognizer tap = Gesture as UITapGestureRecognizer;

            if (tap != null)
            {
                lastPointerTouchLocation = tap.LocationInView(this);

                rcLayer.MoveToPoint(lastPointerTouchLocation);

                hostMouseTracker.Center = rcLayer.MousePointerLocation;

                PointerMovementAction(this);
            }
        }

        /// <summary>
        /// All six recognizer setters work alike: null disables and detaches the stored recognizer
        /// and clears the field; any other value is enabled, attached and stored.
        /// </summary>
        public UITapGestureRecognizer TapGesture
        {
            set
            {
                if(value == null)
                {
                    if(tapGesture != null)
                    {
                        tapGesture.Enabled = false;
                        RemoveGestureRecognizer(tapGesture);
                    }
                    tapGesture = value;
                    return;
                }

                value.Enabled = true;
                AddGestureRecognizer(value);

                tapGesture = value;
            }
        }

        public UITapGestureRecognizer Tap2FingerGesture
        {
            set
            {
                if(value == null)
                {
                    if(tapGestureTwoFinger != null)
                    {
                        tapGestureTwoFinger.Enabled = false;
                        RemoveGestureRecognizer(tapGestureTwoFinger);
                    }
                    tapGestureTwoFinger = value;
                    return;
                }

                value.Enabled = true;
                AddGestureRecognizer(value);

                tapGestureTwoFinger = value;
            }
        }

        public UITapGestureRecognizer Tap3FingerGesture
        {
            set
            {
                if(value == null)
                {
                    if(tapGestureThreeFinger != null)
                    {
                        tapGestureThreeFinger.Enabled = false;
                        RemoveGestureRecognizer(tapGestureThreeFinger);
                    }
                    tapGestureThreeFinger = value;
                    return;
                }

                value.Enabled = true;
                AddGestureRecognizer(value);

                tapGestureThreeFinger = value;
            }
        }

        public UILongPressGestureRecognizer ClickAndDragGesture
        {
            set
            {
                if(value == null)
                {
                    if(clickAndDragGesture != null)
                    {
                        clickAndDragGesture.Enabled = false;
                        RemoveGestureRecognizer(clickAndDragGesture);
                    }
                    clickAndDragGesture = value;
                    return;
                }
                value.Enabled = true;
                AddGestureRecognizer(value);

                clickAndDragGesture = value;
            }
        }

        public UIPanGestureRecognizer PanForMouseMovementGesture
        {
            set
            {
                if(value == null)
                {
                    if(panForMouseMovementGesture != null)
                    {
                        panForMouseMovementGesture.Enabled = false;
                        RemoveGestureRecognizer(panForMouseMovementGesture);
                    }
                    panForMouseMovementGesture = value;
                    return;
                }
                value.Enabled = true;
                AddGestureRecognizer(value);

                panForMouseMovementGesture = value;
            }
        }

        public UILongPressGestureRecognizer RightClickGesture
        {
            set
            {
                if(value == null)
                {
                    if(rightClickGesture != null)
                    {
                        rightClickGesture.Enabled = false;
                        RemoveGestureRecognizer(rightClickGesture);
                    }
                    rightClickGesture = value;
                    return;
                }
                value.Enabled = true;
                AddGestureRecognizer(value);

                rightClickGesture = value;
            }
        }

        /// <summary>
        /// Also recenters the host pointer marker on the pointer and shows it unless the view is in
        /// view-only mode.
        /// </summary>
        private void SetupTrackpadPointerMode()
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> SetupTrackpadPointerMode");
            AddGestureRecognizer(panForMouseMovementGesture);

            hostMouseTracker.Center = rcLayer.MousePointerLocation;

            hostMouseTracker.Hidden = viewOnlyMode;

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> SetupTrackpadPointerMode");
        }

        private void CleanupTrackpadPointerMode()
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> CleanupTrackpadPointerMode");
            RemoveGestureRecognizer(panForMouseMovementGesture);

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> CleanupTrackpadPointerMode");
        }

        private void SetupTouchScreenPointerMode()
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> SetupTouchScreenPointerMode");
            AddGestureRecognizer(clickAndDragGesture);

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> SetupTouchScreenPointerMode");
        }

        private void CleanupTouchScreenPointerMode()
        {
            Tizen.Log.Debug("PrxRemoteControlView", "<method begin> CleanupTouchScreenPointerMode");
            RemoveGestureRecognizer(clickAndDragGesture);

            Tizen.Log.Debug("PrxRemoteControlView", "<method end> CleanupTouchScreenPointerMode");
        }

        /// <summary>
        /// Start and end are the same point, so the indicator marks one spot with a radius of 60.
        /// </summary>
        private void VisualizeTouchPoint()
        {
            touchIndicator.ActivatedRadius = 60;
            touchIndicator.StartPoint = lastPointerTouchLocation;
            touchIndicator.EndPoint = lastPointerTouchLocation;
            touchIndicator.Show();
        }

        /// <summary>
        /// Animates the controls to the opposite of their current active state; does nothing while
        /// playbackControls is null.
        /// </summary>
        private void TogglePlaybackControls()
        {
            if (playbackControls != null)
            {
                playbackControls.AnimateToPosition(!playbackControls.IsActive);
            }
        }

        /// <summary>
        /// KeyUp sends an empty mask, which releases all modifiers. Otherwise each held hardware
        /// modifier sets its left-hand bit, with Option sent as Alt and Command as Windows. For
        /// example, Shift plus Command gives LeftShift | LeftWindows.
        /// </summary>
        private void SendModifierKeys(bool KeyUp)
        {
            byte modifierKeys = 0;

            UIKeyModifierFlags currentFlags = 0;

            if (KeyUp == false)
                currentFlags = hardwareKeyboardModifiers;

            if (currentFlags.HasFlag(UIKeyModifierFlags.Alternate))
            {
                modifierKeys |= (byte)KeyboardSender.ModifierValues.LeftAlt;
            }
            if (currentFlags.HasFlag(UIKeyModifierFlags.Shift))
            {
                modifierKeys |= (byte)KeyboardSender.ModifierValues.LeftShift;
            }
            if (currentFlags.HasFlag(UIKeyModifierFlags.Control))
            {
                modifierKeys |= (byte)KeyboardSender.ModifierValues.LeftCtrl;
            }
            if (currentFlags.HasFlag(UIKeyModifierFlags.Command))
            {
                modifierKeys |= (byte)KeyboardSender.ModifierValues.LeftWindows;
            }
            
            outboundManager.SendModifierKeys(modifierKeys);
        }

        /// <summary>
        /// Hides the menu bar when the host pointer lies over the slider menu area of a
        /// display-sized screen; otherwise the controls get the pointer position and decide whether
        /// to show it.
        /// </summary>
        private void UpdatePlaybackControlsLocation()
        {
            if (playbackControls == null)
                return;

            Double hostPointerX = rcLayer.MousePointerX;
            Double hostPointerY = rcLayer.MousePointerY;

            if (playbackControls.IfOverlapSliderMenu(hostPointerX, hostPointerY, display.Width, display.Height) == true)
            {
                playbackControls.HideMenuBar();
            }
            else
            {
                playbackControls.TryToShowMenuBar(hostPointerX, hostPointerY);
            }
        }

        private void NotifyResumePlayback()
        {
            EventHandler h = ResumePlayback;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the layer to Paused before raising PausePlayback, so handlers already see the
        /// paused state.
        /// </summary>
        private void NotifyPausePlayback()
        {
            rcLayer.PlaybackState = PlaybackStateEnum.Paused;

            EventHandler h = PausePlayback;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        private void NotifyPlaybackSpeedChanged(PlaybackSpeedEnum NewSpeed)
        {
            EventHandler<PlaybackSpeedEnum> h = PlaybackSpeedChanged;
            if (h != null)
                h(this, NewSpeed);
        }

        private void NotifyPlaybackPositionChanged(Double NewPosition)
        {
            EventHandler<Double> h = PlaybackPositionChanged;
            if (h != null)
                h(this, NewPosition);
        }
    }
}
