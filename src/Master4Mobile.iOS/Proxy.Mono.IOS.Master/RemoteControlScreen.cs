/*
 * Runs one remote control session, or plays back one recording, inside a UIKit screen. ViewDidLoad
 * builds the graphics display, hands it to the RemoteControlView and to a new
 * RemoteControlApplication, and subscribes to their events; ViewDidAppear then connects once a
 * session is set. Handlers for the application's events wrap their UI work in InvokeOnMainThread.
 * Toolbar toggles send the inverse of the host state last reported, and the flags and button
 * titles change only when the host's change events arrive. A failed connect leads to a credential
 * prompt, a certificate warning or an error alert, and a disconnect informs listeners and leaves
 * the screen.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using CoreGraphics;
using Foundation;
using UIKit;
using Proxy.Mono.IOS.CommonControls;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.NetClient;
using PrxNetClient = Proxy.Mono.Transport.PrxNetClient;

namespace Proxy.Mono.IOS.Master
{
	//
	//	Root Control View
	//
	[Register ("RemoteControlScreen")]
	public partial class RemoteControlScreen: UIViewController
	{
#region ----- Local defines ------
		#region ----- Props -----
		[Outlet]
		UIBarButtonItem BackButton { get; set; }

		[Outlet]
		UIBarButtonItem DisconnectButton { get; set; }

		[Outlet]
		UIBarButtonItem DisplayKeyboardButton { get; set; }

		[Outlet]
		UIBarButtonItem HelpButton { get; set; }

		[Outlet]
		UIBarButtonItem MinimizeToolbarButton { get; set; }

		[Outlet]
		UIBarButtonItem MouseToolToolbarButton { get; set; }

		[Outlet]
		RemoteControlView RCView { get; set; }

		[Outlet]
		UIButton RestoreButton { get; set; }

		[Outlet]
		UIBarButtonItem RightClickToolbarButton { get; set; }

		[Outlet]
		UIBarButtonItem SuppressHostInputButton { get; set; }

		[Outlet]
		UIBarButtonItem ToggleBlankScreenButton { get; set; }

		[Outlet]
		UIBarButtonItem ToggleInputControlButton { get; set; }

		[Outlet]
		UIBarButtonItem ToggleManageVisualEffectsButton { get; set; }

		[Outlet]
		UIBarButtonItem ToggleMousePointerModeButton { get; set; }

		[Outlet]
		UIToolbar Toolbar { get; set; }

		/// <summary>
		/// Host feature mask as last reported; ApplyInitSettings tests the same mask, where each
		/// Feature owns the bit 1 &lt;&lt; (int)Feature.
		/// </summary>
		UInt32 hostServiceFeatures;
		/// <summary>
		/// These three flags mirror what the host last reported, start false, and are changed only
		/// by the host's change events through the write-only setters below.
		/// </summary>
		Boolean blankHostScreen;
		Boolean suppressHostInput;
		Boolean manageVisualEffects;

		public uint HostServiceFeatures { set { hostServiceFeatures = value; } }

		public bool BlankHostScreen { set { blankHostScreen = value; } }

		public bool SuppressHostInput { set { suppressHostInput = value; } }

		public bool ManageVisualEffects { set { manageVisualEffects = value; } }
		#endregion

		#region ----- Delegate  accessors -----
		/// <summary>
		/// Both events carry the session; ConnectionBegin is raised by Connect, and ConnectionDone
		/// by a connect failure that ends the attempt and by every disconnect.
		/// </summary>
		public event EventHandler<RemoteControlSessionInfo> ConnectionBegin;
		public event EventHandler<RemoteControlSessionInfo> ConnectionDone;
		#endregion
#endregion

#region ----- Overriden base methods -----
		//
		// Method:  DidReceiveMemoryWarning()
		//
		public override void DidReceiveMemoryWarning() 
		{
			base.DidReceiveMemoryWarning();
		}
#endregion

#region ----- Scroll veiw delegate methods -----
		/// <summary>
		/// Export makes the method answer the Objective-C selector scrollViewDidZoom:, so the
		/// display's scale follows the scroll view's zoom.
		/// </summary>
		[Export("scrollViewDidZoom:")]
		public void ScrollViewDidZoom(UIScrollView ScrollView)
		{
			display.Scale = ScrollView.ZoomScale;
		}
		#endregion

#region ----- Data driven screen methods -----
		//
		// Method:  CenterScrollViewContents()
		//
		void CenterScrollViewContents() {
		}
#endregion

#region ----- Event Handlers -----
		#region ----- UIControl action's handlers -----
		//
		// Command:  BackButtonAction
		//
		[Action ("BackButtonAction:")]
		void BackButtonAction (NSObject sender)
		{
			// The session goes on; Running Sessions brings it back
			NavigationController?.PopViewController(true);
		}

		//
		// Command:  DisconnectAction
		//
		[Action ("DisconnectAction:")]
		void DisconnectAction (NSObject sender)
		{
			// This only asks the application to disconnect; the screen closes later, when
			// OnSessionDisconnected runs.
			Disconnect();
		}

		//
		// Command:  HelpButtonAction
		//
		[Action ("HelpButtonAction:")]
		void HelpButtonAction (NSObject sender)
		{
			// The help screen comes from the storyboard by its identifier; HelpScreenClosed
			// removes this subscription again when it closes.
			var help = (HelpScreen)Storyboard.InstantiateViewController("HelpScreen");
			help.Closed += HelpScreenClosed;
			PresentViewController(help, true, null);
		}

		//
		// Command:  MinimizeToolbarAction
		//
		[Action ("MinimizeToolbarAction:")]
		void MinimizeToolbarAction (NSObject sender)
		{
			// The toolbar and the floating RestoreButton are kept opposite: exactly one of them is
			// visible, and RestoreToolBarAction swaps them back.
			Toolbar.Hidden = true;
			RestoreButton.Hidden = false;
		}

		//
		// Command:  RestoreToolBarAction
		//
		[Action ("RestoreToolBarAction:")]
		void RestoreToolBarAction (NSObject sender)
		{
			RestoreButton.Hidden = true;
			Toolbar.Hidden = false;
		}

		//
		// Command:  ShowKeyboardAction
		//
		[Action ("ShowKeyboardAction:")]
		void ShowKeyboardAction (NSObject sender)
		{
			// The keyboard's Hidden flag is the only toggle state; InitializeKeyboard in
			// ViewDidLoad must have created the keyboard first.
			if (keyboard.Hidden)
				DisplayKeyboard();
			else
				DismissKeyboard();
		}

		//
		// Command:  SuppressHostInputAction
		//
		[Action ("SuppressHostInputAction:")]
		void SuppressHostInputAction (NSObject sender)
		{
			// The local flag is not flipped here; it changes, and the button title with it, only
			// when the host confirms through OnSessionSuppressHostConsoleInputChanged.
			rcApp.OutboundManager.SetFeature(Feature.SuppressInput, !suppressHostInput);
		}

		//
		// Command:  ToggleBlankScreenAction
		//
		[Action ("ToggleBlankScreenAction:")]
		void ToggleBlankScreenAction (NSObject sender)
		{
			// Same round trip as input suppression: OnSessionBlankHostScreenChanged updates
			// blankHostScreen after the host answers.
			rcApp.OutboundManager.SetFeature(Feature.BlankScreen, !blankHostScreen);
		}

		//
		// Command:  ToggleInputControlAction
		//
		[Action ("ToggleInputControlAction:")]
		void ToggleInputControlAction (NSObject sender)
		{
			// Input control state is read from the application rather than a local flag, and
			// OnSessionInputControlChanged applies the result to the view.
			rcApp.OutboundManager.SetFeature(Feature.InputControl, !rcApp.InputControl);
		}

		//
		// Command:  ToggleManageVisualEffectsAction
		//
		[Action ("ToggleManageVisualEffectsAction:")]
		void ToggleManageVisualEffectsAction (NSObject sender)
		{
			// OnManagedVisualEffectsChanged records the host's answer in manageVisualEffects.
			rcApp.OutboundManager.SetFeature(Feature.VisualEffects, !manageVisualEffects);
		}

		//
		// Command:  ToggleMousePointerModeAction
		//
		[Action ("ToggleMousePointerModeAction:")]
		void ToggleMousePointerModeAction (NSObject sender)
		{
			// Pointer mode is purely local, with no host round trip, so the view and the titles
			// are updated at once.
			pointerMode = pointerMode == RemoteControlView.PointerModeEnum.Trackpad ? RemoteControlView.PointerModeEnum.TouchScreen : RemoteControlView.PointerModeEnum.Trackpad;
			RCView.PointerMode = pointerMode;
			UpdateUI();
		}
#endregion

		#region ----- UIViewController's events handlers -----
		//
		// Method:  ViewDidLoad()
		//
		public override void ViewDidLoad() 
		{
			base.ViewDidLoad();
			// The display is built first because both RCView and the RemoteControlApplication
			// created below are given the same instance.
			display = new PrxGraphicsDisplayIOS(this) { BackgroundColor = UIColor.Black.CGColor };
			RCView.Display = display;
			RCView.AddContentView();
			// With no session, the null-conditional yields null, which is not Recording, so the
			// view stays in live mode.
			if (session?.ItemType == RemoteControlSessionInfo.ItemTypeEnum.Recording)
			{
				// A recording plays in the view, which takes no input
				RCView.PlaybackMode = true;
				RCView.ViewOnlyMode = true;
				RCView.PlaybackControls.AnimateToPosition(true);
			}
			RCView.ResumePlayback += OnRemoteControlViewResumePlayback;
			RCView.PausePlayback += OnRemoteControlViewPausePlayback;
			RCView.PlaybackSpeedChanged += OnRemoteControlViewPlaybackSpeedChanged;
			RCView.PlaybackPositionChanged += OnRemoteControlViewPlaybackPositionChanged;
			// The application is created after RCView has the display; its OutboundManager is what
			// RCView, the key sender and every toolbar toggle send through.
			rcApp = new RemoteControlApplication(display);
			RCView.RCOutboundManager = rcApp.OutboundManager;
			// All session events are wired here, before ViewDidAppear can call Connect, so the
			// first progress event already has a handler.
			rcApp.ConnectProgress += OnSessionConnectProgress;
			rcApp.ConnectSucceeded += OnSessionConnectSucceeded;
			rcApp.ConnectFailed += OnSessionConnectFailed;
			rcApp.GeneralFailureError += OnSessionGeneralFailureError;
			rcApp.NonFatalError += OnSessionNonFatalError;
			rcApp.Disconnected += OnSessionDisconnected;
			rcApp.InputControlChanged += OnSessionInputControlChanged;
			rcApp.HostMessage += OnSessionHostMessage;
			rcApp.PlaybackProgress += OnSessionPlaybackProgress;
			rcApp.PlaybackStateChanged += OnSessionPlaybackStateChanged;
			rcApp.SeekComplete += OnSessionSeekComplete;
			rcApp.TrialLicenseInformation += OnSessionTrialLicenseInformation;
			rcApp.HostServiceFeaturesChanged += OnSessionHostServiceFeaturesChanged;
			rcApp.SuppressHostConsoleInputChanged += OnSessionSuppressHostConsoleInputChanged;
			rcApp.BlankHostScreenChanged += OnSessionBlankHostScreenChanged;
			rcApp.ManagedVisualEffectsChanged += OnManagedVisualEffectsChanged;
			rcApp.HostVersionAvailable += OnSessionHostVersionAvailable;
			// The session's host name is a provisional title; OnSessionConnectSucceeded replaces
			// it with the name the connection reports.
			Title = session?.Hostname;
			RestoreButton.AddGestureRecognizer(new UIPanGestureRecognizer(RestoreButtonDraggerAction));
			// InitializeKeyboard must follow the creation of rcApp, since its key sender uses
			// rcApp.OutboundManager.
			InitializeBusyIndicator();
			InitializeKeyboard();
			// Starting in Disconnected disables the session buttons and lets ViewDidAppear's state
			// check start the first connection.
			UpdateConnectState(ConnectState.Disconnected);
		}

		//
		// Method:  HideTabBar(Boolean hide)
		//
		void HideTabBar(Boolean hide) {
			// Tab bar and navigation bar are hidden or shown together, each only if this screen
			// has one.
			if (TabBarController != null)
				TabBarController.TabBar.Hidden = hide;
			if (NavigationController != null)
				NavigationController.NavigationBarHidden = hide;
		}

		//
		// Method:  ViewDidAppear(Boolean animated)
		//
		public override void ViewDidAppear(Boolean animated) 
		{
			base.ViewDidAppear(animated);
			HideTabBar(true);
			// Reappearing while Connecting or Connected leaves the session alone; once the state
			// is Disconnected, the next appearance with a session starts a new connection.
			if (connectState == ConnectState.Disconnected && session != null)
				Connect();
		}

		//
		// Command:  ViewDidDisappear
		//
		public override void ViewDidDisappear(Boolean animated) 
		{
			base.ViewDidDisappear(animated);
			// Restores the bars hidden in ViewDidAppear when the screen goes away.
			HideTabBar(false);
		}

		//
		// Command:  OnUIApplicationDidEnterBackgroundNotification
		//
		public void OnUIApplicationDidEnterBackgroundNotification (NSNotification Notification)
		{
			// Nothing is drawn while the app is in the background
			display?.DisableRender();
		}

		//
		// Command:  OnUIApplicationWillEnterForegroundNotification
		//
		public void OnUIApplicationWillEnterForegroundNotification (NSNotification Notification)
		{
			// Rendering resumes first, then the view is marked for redraw so the frame stopped in
			// the background is painted again.
			display?.EnableRender();
			RCView?.SetNeedsDisplay();
		}

		//
		// Method:  SetContentSize(Int32 Width, Int32 Height)
		//
		public void SetContentSize(Int32 Width, Int32 Height) {
			// The content size is set in display pixels; LayoutIfNeeded runs before
			// ContentView.Bounds is read so the render layer gets the new layout's frame.
			RCView.ContentSize = new CGSize(Width, Height);
			RCView.LayoutIfNeeded();
			RCView.RCLayer.Frame = RCView.ContentView.Bounds;
		}

		//
		// Method:  DidRotate(UIInterfaceOrientation FromInterfaceOrientation)
		//
		public override void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
		{
		}
	#endregion

		#region ----- Events from core code -----
		//
		// Method:  OnSessionConnectSucceeded(Object sender, RemoteControlApplication.ConnectedEventArgs e)
		//
		private void OnSessionConnectSucceeded(Object sender, RemoteControlApplication.ConnectedEventArgs e) {
			// Busy indicator goes away, the connected title and state are set, and only a
			// successful connect adds the session to the recent list.
			InvokeOnMainThread(() =>
			{
				HideBusyIndicator();
				Title = e.HostName;
				UpdateConnectState(ConnectState.Connected);
				AddToRecentList();
				// Size is applied only once the display knows it; a width of 0 means no frame size
				// has arrived yet.
				if (display.Width > 0)
					SetContentSize(display.Width, display.Height);
			});
		}
		//
		// Method:  OnSessionConnectFailed(Object sender, RemoteControlApplication.ErrorEventArgs e)
		//
		private void OnSessionConnectFailed(Object sender, RemoteControlApplication.ErrorEventArgs e) {
			InvokeOnMainThread(() =>
			{
				HideBusyIndicator();
				// The three recoverable codes keep the attempt alive without raising
				// ConnectionDone: missing credentials prompt, rejected ones prompt again with the
				// wrong-password text and no auto logon, and an untrusted certificate shows a
				// warning. Any other code ends it.
				switch (e.ErrorCode)
				{
					case RemoteControlApplication.ErrorCredentialsRequired:
						AskForCredentials();
						break;
					case RemoteControlApplication.ErrorCredentialsRejected:
						AskForCredentials(true);
						break;
					case RemoteControlApplication.ErrorCertificateNotTrusted:
						CertificateWarning();
						break;
					default:
						UpdateConnectState(ConnectState.Disconnected);
						NotifyConnectionDone();
						ShowError(e.Message, true);
						break;
				}
			});
		}

		/// <summary>
		/// A general failure shows its message, and the OK button closes the screen.
		/// </summary>
		private void OnSessionGeneralFailureError(Object sender, RemoteControlApplication.ErrorEventArgs e) 
		{
			InvokeOnMainThread(() => ShowError(e.Message, true));
		}

		private void OnSessionNonFatalError(Object sender, RemoteControlApplication.ErrorEventArgs e) 
		{
			InvokeOnMainThread(() =>
			{
				// Non-fatal errors keep the screen open, and a certificate problem gets the
				// warning with its Disconnect choice instead of a plain error.
				if (e.ErrorCode == RemoteControlApplication.ErrorCertificateNotTrusted)
					CertificateWarning();
				else
					ShowError(e.Message, false);
			});
		}

		private void OnSessionConnectProgress(Object sender, RemoteControlApplication.ConnectionProgressEventArgs e) {
			// Progress text becomes the busy indicator's subcaption under the session's host name.
			InvokeOnMainThread(() => BusyMessage(session.Hostname, e.Message));
		}

		//
		// Method:  OnSessionDisconnected(Object sender, RemoteControlApplication.DisconnectedEventArgs e)
		//
		private void OnSessionDisconnected(Object sender, RemoteControlApplication.DisconnectedEventArgs e) {
			InvokeOnMainThread(() =>
			{
				// State and listeners are updated first. A host disconnect shows its reason and
				// closes on OK; a local one closes at once unless an alert is already up, whose
				// own action then decides.
				UpdateConnectState(ConnectState.Disconnected);
				NotifyConnectionDone();
				if (e.ByHost)
					ShowError(e.Reason, true);
				else if (!(PresentedViewController is UIAlertController))
					CloseScreen();
			});
		}

		private void OnSessionInputControlChanged(Object sender, EventArgs e) {
			InvokeOnMainThread(() =>
			{
				// The view takes no input whenever the application reports that input control is
				// off.
				RCView.ViewOnlyMode = !rcApp.InputControl;
				UpdateUI();
			});
		}

		private void OnSessionHostMessage(Object sender, RemoteControlApplication.HostMessageEventArgs e) {
			// The host text is passed as an argument to "{0}", so braces inside it are not read as
			// format items.
			InvokeOnMainThread(() => ShowHostMessage(e.Caption, e.AllowOk, e.AllowDisconnect, false, "{0}", e.Message));
		}

		private void OnSessionPlaybackProgress (Object sender, RemoteControlApplication.PlaybackProgressEventArgs e)
		{
			InvokeOnMainThread(() =>
			{
				// The recent recordings entry may be missing; when present it is saved only if its
				// length differs, so repeated progress events with the same length write nothing.
				session.RecordingLength = e.Length;
				var recent = RemoteControlSessionList.RecentRecordings[session.SessionKey];
				if (recent != null && recent.RecordingLength != e.Length)
				{
					recent.RecordingLength = e.Length;
					RemoteControlSessionList.RecentRecordings.Save();
				}
				RCView.SessionLength = e.Length;
				RCView.PlaybackPosition = e.Position;
				RCView.PlaybackControls.SetMaxPosition(e.Length);
				RCView.PlaybackControls.UpdatePosition(e.Position);
			});
		}

		private void OnSessionPlaybackStateChanged (Object sender, RemoteControlApplication.PlaybackStateChangeEventArgs e)
		{
			InvokeOnMainThread(() =>
			{
				RCView.PlaybackState = e.State;
				// Any state other than Playing counts as paused; the controls map Playing to
				// Playing, Paused to Paused and every other state to Idle.
				RCView.PlaybackControls.PlaybackPaused = e.State != PlaybackStateEnum.Playing;
				RCView.PlaybackControls.UpdateState(e.State == PlaybackStateEnum.Playing ? PlaybackControlsView.UIStateEnum.Playing
					: e.State == PlaybackStateEnum.Paused ? PlaybackControlsView.UIStateEnum.Paused : PlaybackControlsView.UIStateEnum.Idle);
			});
		}

		private void OnSessionSeekComplete (Object sender, EventArgs e)
		{
			InvokeOnMainThread(() => RCView.ProcessSeekComplete());
		}

		private void OnSessionTrialLicenseInformation(Object sender, RemoteControlApplication.TrialLicenseInformationEventArgs e) {
			InvokeOnMainThread(() => TrialLicenseWarning(e.ExpirationDate, e.ProductType));
		}

		private void OnSessionHostServiceFeaturesChanged(Object sender, RemoteControlApplication.HostServiceFeaturesChangedEventArgs e) {
			// The mask is stored and the general settings are applied against it; this handler
			// does not go through InvokeOnMainThread.
			HostServiceFeatures = e.Features;
			ApplyInitSettings(e.Features);
		}

		private void ApplyInitSettings(UInt32 fFeatures)
		{
			// The session starts with the host features the general settings ask for
			var settings = GeneralSettings.Instance;
			// A feature is switched on only if the host offers it and the settings ask for it, and
			// nothing is ever switched off here. Example: if (int)Feature.BlankScreen were 2, its
			// bit would be 4, so a mask of 5 passes and a mask of 3 does not.
			if ((fFeatures & (1 << (int)Feature.BlankScreen)) != 0 && settings.BlankHostScreen)
				rcApp.OutboundManager.SetFeature(Feature.BlankScreen, true);
			if ((fFeatures & (1 << (int)Feature.SuppressInput)) != 0 && settings.SuppressHostInput)
				rcApp.OutboundManager.SetFeature(Feature.SuppressInput, true);
			if ((fFeatures & (1 << (int)Feature.VisualEffects)) != 0 && settings.ManageVisualEffects)
				rcApp.OutboundManager.SetFeature(Feature.VisualEffects, true);
		}

		private void OnSessionSuppressHostConsoleInputChanged(Object sender, RemoteControlApplication.SuppressHostConsoleInputChangedEventArgs e) {
			// Flag is set directly, and only the title refresh is sent to the main thread.
			SuppressHostInput = e.Suppressed;
			InvokeOnMainThread(UpdateUI);
		}

		private void OnSessionBlankHostScreenChanged(Object sender, RemoteControlApplication.BlankHostScreenChangedEventArgs e) {
			BlankHostScreen = e.Blanked;
			InvokeOnMainThread(UpdateUI);
		}

		private void OnManagedVisualEffectsChanged(Object sender, RemoteControlApplication.ManagedVisualEffectsChangedEventArgs e) {
			ManageVisualEffects = e.Managed;
			InvokeOnMainThread(UpdateUI);
		}

		private void OnSessionHostVersionAvailable (Object sender, RemoteControlApplication.HostVersionAvailableEventArgs e)
		{
			// Stored as given; nothing here reads it back.
			hostVersion = e.Version;
		}
		#endregion

		#region ----- Event handlers from embedded data-driven screen handler -----
		//
		// Method:  HelpScreenClosed(Object sender, EventArgs e)
		//
		void HelpScreenClosed(Object sender, EventArgs e) {
			((HelpScreen)sender).Closed -= HelpScreenClosed;
		}

		//
		// Method:  UpdateUI()
		//
		void UpdateUI() {
			// Each toggle shows the state the host answered
			ToggleBlankScreenButton.Title = blankHostScreen ? "Unblank Screen" : "Blank Screen";
			SuppressHostInputButton.Title = suppressHostInput ? "Allow Host Input" : "Suppress Input";
			ToggleManageVisualEffectsButton.Title = manageVisualEffects ? "Restore Effects" : "Reduce Effects";
			// Titles name the action the button would take: with input control it offers View
			// Only, without it Take Control.
			ToggleInputControlButton.Title = rcApp.InputControl ? "View Only" : "Take Control";
			// Shows the mode the button switches to, so in Trackpad mode it reads Touchscreen.
			ToggleMousePointerModeButton.Title = pointerMode == RemoteControlView.PointerModeEnum.Trackpad ? "Touchscreen" : "Trackpad";
		}

		//
		// Method:  OnRemoteControlViewResumePlayback(Object sender, EventArgs e)
		//
		void OnRemoteControlViewResumePlayback(Object sender, EventArgs e) {
			// Playback commands from the view's controls are forwarded to the host as they come.
			rcApp.OutboundManager.SendPlaybackControl(PlaybackCommand.Resume);
		}

		//
		// Method:  OnRemoteControlViewPausePlayback(Object sender, EventArgs e)
		//
		void OnRemoteControlViewPausePlayback(Object sender, EventArgs e) {
			rcApp.OutboundManager.SendPlaybackControl(PlaybackCommand.Pause);
		}

		//
		// Method:  OnRemoteControlViewPlaybackSpeedChanged(Object sender, PlaybackSpeedEnum e)
		//
		void OnRemoteControlViewPlaybackSpeedChanged(Object sender,  PlaybackSpeedEnum e) {
			// Pause is not sent as a speed; any other speed enum value is cast to double and sent
			// with the Speed command.
			if (e != PlaybackSpeedEnum.Pause)
				rcApp.OutboundManager.SendPlaybackControl(PlaybackCommand.Speed, (double)e);
		}

		//
		// Method:  OnRemoteControlViewPlaybackPositionChanged(Object sender, Double e)
		//
		void OnRemoteControlViewPlaybackPositionChanged(Object sender,  Double e) {
			// Position is forwarded in the same units the view reports it.
			rcApp.OutboundManager.SendPlaybackControl(PlaybackCommand.Seek, e);
		}
#endregion
#endregion

#region ----- OnScreen keyboard show and hide notifications -----
		//
		// Method:  OnUIKeyboardDidShowNotification(NSNotification Notification)
		//
		void OnUIKeyboardDidShowNotification(NSNotification Notification) {
		}

		//
		// Method:  OnUIKeyboardWillHideNotification(NSNotification Notification)
		//
		void OnUIKeyboardWillHideNotification(NSNotification Notification) {
		}
#endregion

#region ----- Miscelaneous methods -----
		//
		// Method:  AskForCredentials()
		//
		void AskForCredentials(Boolean askForDifferntCredentials = false) {
			// Log on with the kept credentials where the user asked for it
			var kept = NSUrlCredentialStorage.SharedCredentialStorage.GetCredentials(GatewayProtectionSpace);
			// Auto logon needs all three: a first attempt rather than a rejection, the
			// FormsAuthAutoLogon setting, and at least one stored credential for the gateway; the
			// first stored one is sent without a prompt.
			if (!askForDifferntCredentials && GeneralSettings.Instance.FormsAuthAutoLogon && kept != null && kept.Count > 0)
			{
				var credential = (NSUrlCredential)kept.Values[0];
				rcApp.SendCredentials(credential.User, credential.Password);
				return;
			}
			// alertView holds the open prompt until DismissAlertView clears it; the message tells
			// a rejection apart from a first logon.
			alertView = new ProxyAlertView(session.Hostname,
				askForDifferntCredentials ? "The user name or password is not correct." : "Log on to " + session.GatewayDisplayString,
				"Cancel", new[] { "Log On" }, ProxyAlertViewStyle.LoginAndPasswordInput, this);
			alertView.Username = session.Username;
			alertView.SwitchTitle = "Remember";
			alertView.DismissWithButtonIndex += DismissAlertView;
			alertView.Show();
		}

		//
		// Method:  DismissAlertView(ProxyAlertView AlertView, Int32 ButtonIndex)
		//
		void DismissAlertView(ProxyAlertView AlertView, Int32 ButtonIndex) {
			// The field is cleared first; cancelling shows an error whose OK closes the screen.
			alertView = null;
			if (ButtonIndex == AlertView.CancelButtonIndex)
			{
				ShowError("The log on was canceled.", true);
				return;
			}
			// Entered credentials are kept on the session; with the Remember switch on they are
			// also stored permanently for the gateway's protection space, where auto logon finds
			// them next time.
			session.Username = AlertView.Username;
			session.Password = AlertView.Password;
			if (AlertView.SwitchState)
				NSUrlCredentialStorage.SharedCredentialStorage.SetCredential(new NSUrlCredential(AlertView.Username, AlertView.Password, NSUrlCredentialPersistence.Permanent), GatewayProtectionSpace);
			BusyMessage(session.Hostname, "Logging on");
			rcApp.SendCredentials(AlertView.Username, AlertView.Password);
		}

		//
		// Method:  WebViewController_DidDisappear(Object sender, EventArgs e)
		//
		void WebViewController_DidDisappear (Object sender, EventArgs e) 
		{
		}

		//
		// Method:  CloseScreen()
		//
		void CloseScreen() {
			// Pops only when this screen is on top, so a screen pushed above it is not popped in
			// its place.
			Disconnect();
			HideBusyIndicator();
			if (NavigationController != null && NavigationController.TopViewController == this)
				NavigationController.PopViewController(true);
		}

		//
		// Method:  NotifyConnectionDone()
		//
		void NotifyConnectionDone() {
			ConnectionDone?.Invoke(this, session);
		}

		//
		// Method:  NotifyConnectionBegin()
		//
		void NotifyConnectionBegin() {
			ConnectionBegin?.Invoke(this, session);
		}

		//
		// Method:  InitializeBusyIndicator()
		//
		void InitializeBusyIndicator() {
			// One busy controller is made here and reused by every BusyMessage and
			// HideBusyIndicator call.
			busyIndicator = (BusyViewController)Storyboard.InstantiateViewController("BusyViewController");
		}

		//
		// Method:  BusyMessage(String Caption, String SubCaption, String ExtraDetail)
		//
		void BusyMessage(String Caption, String SubCaption = "", String ExtraDetail = "") {
			// Presents only if not already shown, so repeated progress messages just replace the
			// captions; an empty ExtraDetail leaves the previous ExtraInfo in place.
			if (busyIndicator.PresentingViewController == null)
				PresentViewController(busyIndicator, false, null);
			busyIndicator.Caption = Caption;
			busyIndicator.SubCaption = SubCaption;
			if (!string.IsNullOrEmpty(ExtraDetail))
				busyIndicator.ExtraInfo = ExtraDetail;
			busyIndicator.Start();
		}

		//
		// Method:  HideBusyIndicator()
		//
		void HideBusyIndicator() {
			// A no-op when the indicator was never created or is not presented.
			if (busyIndicator?.PresentingViewController == null)
				return;
			busyIndicator.Stop();
			busyIndicator.DismissViewController(false, null);
		}
#endregion

#region ----- Keyboard shortcuts -----
		//
		// Method:  InitializeKeyboard()
		//
		void InitializeKeyboard() {
			// Key sender shares the session's OutboundManager; the keyboard starts hidden and
			// lives as a subview of this screen's view.
			keySender = new KeyboardSender(rcApp.OutboundManager);
			RCView.KeySender = keySender;
			keyboard = new DataDrivenKeyboardView("Keyboard", keySender, UIInterfaceOrientation.LandscapeLeft) { Hidden = true };
			keyboard.DismissEvent += OnDataDrivenKeyboardViewDismissKeyboard;
			keyboard.ContextButtonActionEvent += OnKeyboardAccessoryContextButtonAction;
			View.AddSubview(keyboard);
		}

		//
		// Method:  OnKeyboardAccessoryContextButtonAction(Object sender, Int32 Id)
		//
		void OnKeyboardAccessoryContextButtonAction(Object sender, Int32 Id) {
			keyboard.SelectContextButton(Id);
		}

		//
		// Method:  DisplayKeyboard()
		//
		public void DisplayKeyboard() {
			// Places the keyboard just above the toolbar: view height 768, toolbar 44 and keyboard
			// 300 give y = 424.
			keyboard.Frame = new CGRect(0, View.Bounds.Height - Toolbar.Frame.Height - keyboard.Frame.Height, keyboard.Frame.Width, keyboard.Frame.Height);
			keyboard.Hidden = false;
		}

		//
		// Command:  DismissKeyboard
		//
		void DismissKeyboard() {
			keyboard.Hidden = true;
		}

		//
		// Method:  OnDataDrivenKeyboardViewDismissKeyboard(Object sender, EventArgs e)
		//
		public void OnDataDrivenKeyboardViewDismissKeyboard(Object sender, EventArgs e) {
			DismissKeyboard();
		}
#endregion

#region ----- Alert view helper metoidsds -----
		//
		// Method:  ShowError(String ErrorMessageFmt, Boolean CloseOnDismiss, params Object[] Args)
		//
		void ShowError(String ErrorMessageFmt, Boolean CloseOnDismiss, params Object[] Args) {
			// Formatting happens only when arguments are given, so a plain message containing
			// braces is shown as is. The alert comes from this screen if its view is in a window,
			// otherwise from Global.GetViewController().
			var alert = UIAlertController.Create(strings.Caption_Error, Args.Length == 0 ? ErrorMessageFmt : string.Format(ErrorMessageFmt, Args), UIAlertControllerStyle.Alert);
			alert.AddAction(UIAlertAction.Create(strings.Button_OK, UIAlertActionStyle.Default, _ =>
			{
				if (CloseOnDismiss)
					CloseScreen();
			}));
			(View.Window != null ? this : Global.GetViewController()).PresentViewController(alert, true, null);
		}

		//
		// Method:  ShowError(Exception Exc, Boolean CloseOnDismiss)
		//
		void ShowError(Exception Exc, Boolean CloseOnDismiss) {
			// Only the exception's message is shown.
			ShowError(Exc.Message, CloseOnDismiss);
		}

		//
		// Method:  TrialLicenseWarning(DateTime ExpirationDate, ProductTypeEnum ProductType)
		//
		void TrialLicenseWarning(DateTime ExpirationDate, PrxNetClient.ProductTypeEnum ProductType) {
			// An expired trial ends the session
			if (ExpirationDate <= DateTime.Now)
			{
				// The comparison uses the local clock; on expiry the error alert closes the screen
				// on OK while Disconnect is already requested right away.
				ShowError("The trial licence of the Proxy {0} expired on {1:d}.", true, ProductType, ExpirationDate);
				Disconnect();
				return;
			}
			// A trial still running gets an OK-only notice, and the session continues.
			ShowHostMessage("Trial licence", true, false, false, "The Proxy {0} runs on a trial licence that expires on {1:d}.", ProductType, ExpirationDate);
		}

		//
		// Method:  CertificateWarning()
		//
		void CertificateWarning() {
			// OK keeps the session going; Disconnect ends it and leaves the screen.
			ShowHostMessage("Certificate", true, true, false, "The certificate of {0} is not trusted.", session.GatewayAddress);
		}
		
		//
		// Method:  ShowHostMessage(String Caption, Boolean AllowOk, Boolean AllowDisconnect, Boolean WaitForConnection, String MessageFmt, params Object[] Args)
		//
		void ShowHostMessage(String Caption, Boolean AllowOk, Boolean AllowDisconnect, Boolean WaitForConnection, String MessageFmt, params Object[] Args) {
			// MessageFmt always passes through string.Format; with both AllowOk and
			// AllowDisconnect false the alert gets no action.
			var alert = UIAlertController.Create(Caption, string.Format(MessageFmt, Args), UIAlertControllerStyle.Alert);
			if (AllowOk)
				alert.AddAction(UIAlertAction.Create(strings.Button_OK, UIAlertActionStyle.Default, null));
			if (AllowDisconnect)
				alert.AddAction(UIAlertAction.Create("Disconnect", UIAlertActionStyle.Destructive, _ =>
				{
					// Ends the session and then leaves the screen.
					Disconnect();
					CloseScreen();
				}));
			PresentViewController(alert, true, null);
		}
#endregion

#region ----- Sampler's connect management -----
		//
		// Method:  Connect()
		//
		void Connect() {
			// Listeners, state, then busy indicator are set before the request; the outcome
			// arrives later through the ConnectSucceeded, ConnectFailed and ConnectProgress
			// handlers.
			NotifyConnectionBegin();
			UpdateConnectState(ConnectState.Connecting);
			BusyMessage(session.Hostname, "Connecting", session.GatewayDisplayString);
			rcApp.Connect(session.GatewayAddress, session.GatewayPort, session.Username, session.Password,
				session.ItemType == RemoteControlSessionInfo.ItemTypeEnum.Recording, session.ItemKey);
		}

		//
		// Method:  Disconnect(Boolean Terminate)
		//
		public void Disconnect(Boolean Terminate = false) {
			// Null-conditional, so a call before ViewDidLoad has created rcApp does nothing.
			rcApp?.Disconnect();
		}

		//
		// Method:  UpdateConnectState(ConnectState NewState)
		//
		void UpdateConnectState(ConnectState NewState) {
			// The eight session buttons are enabled only in Connected; Back, Disconnect, Help and
			// Minimize stay as they are in every state.
			connectState = NewState;
			var connected = NewState == ConnectState.Connected;
			foreach (var button in new[] { DisplayKeyboardButton, MouseToolToolbarButton, RightClickToolbarButton, ToggleMousePointerModeButton,
				ToggleInputControlButton, ToggleBlankScreenButton, SuppressHostInputButton, ToggleManageVisualEffectsButton })
				button.Enabled = connected;
		}
#endregion

#region ----- Local toolbar button methods -----
		//
		// Method:  RestoreButtonDraggerAction(UIPanGestureRecognizer GestureRecognizer)
		//
		public void RestoreButtonDraggerAction(UIPanGestureRecognizer GestureRecognizer) {
			// The button follows the finger during the pan and snaps to a corner when the gesture
			// ends.
			RestoreButton.Center = GestureRecognizer.LocationInView(View);
			if (GestureRecognizer.State == UIGestureRecognizerState.Ended)
				SnapRestoreButtonToCorner();
		}

		//
		// Method:  SnapRestoreButtonToCorner()
		//
		void SnapRestoreButtonToCorner() {
			// To the nearest corner of the screen
			var bounds = View.Bounds;
			var size = RestoreButton.Frame.Size;
			// Each axis snaps to the nearer edge, keeping the whole button on screen: bounds
			// 1024x768, button 44x44, center (300, 600) gives x = 22 because 300 < 512, and y =
			// 746 because 600 >= 384.
			var x = RestoreButton.Center.X < bounds.Width / 2 ? size.Width / 2 : bounds.Width - size.Width / 2;
			var y = RestoreButton.Center.Y < bounds.Height / 2 ? size.Height / 2 : bounds.Height - size.Height / 2;
			RestoreButton.Center = new CGPoint(x, y);
		}
#endregion

		//
		// Method:  ReleaseDesignerOutlets()
		//
		void ReleaseDesignerOutlets() {
			// Each outlet is disposed and set to null; the null checks let the method run again
			// without touching a disposed object.
			if (BackButton != null) {
				BackButton.Dispose();
				BackButton = null;
			}

			if (DisconnectButton != null) {
				DisconnectButton.Dispose();
				DisconnectButton = null;
			}

			if (DisplayKeyboardButton != null) {
				DisplayKeyboardButton.Dispose();
				DisplayKeyboardButton = null;
			}

			if (HelpButton != null) {
				HelpButton.Dispose();
				HelpButton = null;
			}

			if (MinimizeToolbarButton != null) {
				MinimizeToolbarButton.Dispose();
				MinimizeToolbarButton = null;
			}

			if (MouseToolToolbarButton != null) {
				MouseToolToolbarButton.Dispose();
				MouseToolToolbarButton = null;
			}

			if (RCView != null) {
				RCView.Dispose();
				RCView = null;
			}

			if (RestoreButton != null) {
				RestoreButton.Dispose();
				RestoreButton = null;
			}

			if (RightClickToolbarButton != null) {
				RightClickToolbarButton.Dispose();
				RightClickToolbarButton = null;
			}

			if (SuppressHostInputButton != null) {
				SuppressHostInputButton.Dispose();
				SuppressHostInputButton = null;
			}

			if (ToggleBlankScreenButton != null) {
				ToggleBlankScreenButton.Dispose();
				ToggleBlankScreenButton = null;
			}

			if (ToggleInputControlButton != null) {
				ToggleInputControlButton.Dispose();
				ToggleInputControlButton = null;
			}

			if (ToggleManageVisualEffectsButton != null) {
				ToggleManageVisualEffectsButton.Dispose();
				ToggleManageVisualEffectsButton = null;
			}

			if (ToggleMousePointerModeButton != null) {
				ToggleMousePointerModeButton.Dispose();
				ToggleMousePointerModeButton = null;
			}

			if (Toolbar != null) {
				Toolbar.Dispose();
				Toolbar = null;
			}
		}
	}
}
