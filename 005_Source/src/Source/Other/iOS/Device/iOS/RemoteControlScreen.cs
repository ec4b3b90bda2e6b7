using System;
using System.Linq;
using System.Runtime.CompilerServices;
using CoreGraphics;
using Foundation;
using UIKit;
using Proxy.Mono.IOS.CommonControls;
using Proxy.Mono.ClientSDK.PrxRC;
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

		UInt32 hostServiceFeatures;
		Boolean blankHostScreen;
		Boolean suppressHostInput;
		Boolean manageVisualEffects;

		public uint HostServiceFeatures { set { hostServiceFeatures = value; } }

		public bool BlankHostScreen { set { blankHostScreen = value; } }

		public bool SuppressHostInput { set { suppressHostInput = value; } }

		public bool ManageVisualEffects { set { manageVisualEffects = value; } }
		#endregion

		#region ----- Delegate  accessors -----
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
		[Export("scrollViewDidZoom:")]
		public void ScrollViewDidZoom(UIScrollView ScrollView)
		{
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
		}

		//
		// Command:  DisconnectAction
		//
		[Action ("DisconnectAction:")]
		void DisconnectAction (NSObject sender)
		{
		}

		//
		// Command:  HelpButtonAction
		//
		[Action ("HelpButtonAction:")]
		void HelpButtonAction (NSObject sender)
		{
		}

		//
		// Command:  MinimizeToolbarAction
		//
		[Action ("MinimizeToolbarAction:")]
		void MinimizeToolbarAction (NSObject sender)
		{
		}

		//
		// Command:  RestoreToolBarAction
		//
		[Action ("RestoreToolBarAction:")]
		void RestoreToolBarAction (NSObject sender)
		{
		}

		//
		// Command:  ShowKeyboardAction
		//
		[Action ("ShowKeyboardAction:")]
		void ShowKeyboardAction (NSObject sender)
		{
		}

		//
		// Command:  SuppressHostInputAction
		//
		[Action ("SuppressHostInputAction:")]
		void SuppressHostInputAction (NSObject sender)
		{
		}

		//
		// Command:  ToggleBlankScreenAction
		//
		[Action ("ToggleBlankScreenAction:")]
		void ToggleBlankScreenAction (NSObject sender)
		{
		}

		//
		// Command:  ToggleInputControlAction
		//
		[Action ("ToggleInputControlAction:")]
		void ToggleInputControlAction (NSObject sender)
		{
		}

		//
		// Command:  ToggleManageVisualEffectsAction
		//
		[Action ("ToggleManageVisualEffectsAction:")]
		void ToggleManageVisualEffectsAction (NSObject sender)
		{
		}

		//
		// Command:  ToggleMousePointerModeAction
		//
		[Action ("ToggleMousePointerModeAction:")]
		void ToggleMousePointerModeAction (NSObject sender)
		{
		}
#endregion

		#region ----- UIViewController's events handlers -----
		//
		// Method:  ViewDidLoad()
		//
		public override void ViewDidLoad() 
		{
		}

		//
		// Method:  HideTabBar(Boolean hide)
		//
		void HideTabBar(Boolean hide) {
		}

		//
		// Method:  ViewDidAppear(Boolean animated)
		//
		public override void ViewDidAppear(Boolean animated) 
		{
		}

		//
		// Command:  ViewDidDisappear
		//
		public override void ViewDidDisappear(Boolean animated) 
		{
		}

		//
		// Command:  OnUIApplicationDidEnterBackgroundNotification
		//
		public void OnUIApplicationDidEnterBackgroundNotification (NSNotification Notification)
		{
		}

		//
		// Command:  OnUIApplicationWillEnterForegroundNotification
		//
		public void OnUIApplicationWillEnterForegroundNotification (NSNotification Notification)
		{
		}

		//
		// Method:  SetContentSize(Int32 Width, Int32 Height)
		//
		public void SetContentSize(Int32 Width, Int32 Height) {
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
		}
		//
		// Method:  OnSessionConnectFailed(Object sender, RemoteControlApplication.ErrorEventArgs e)
		//
		private void OnSessionConnectFailed(Object sender, RemoteControlApplication.ErrorEventArgs e) {
		}

		private void OnSessionGeneralFailureError(Object sender, RemoteControlApplication.ErrorEventArgs e) 
		{
		}

		private void OnSessionNonFatalError(Object sender, RemoteControlApplication.ErrorEventArgs e) 
		{
		}

		private void OnSessionConnectProgress(Object sender, RemoteControlApplication.ConnectionProgressEventArgs e) {
		}

		//
		// Method:  OnSessionDisconnected(Object sender, RemoteControlApplication.DisconnectedEventArgs e)
		//
		private void OnSessionDisconnected(Object sender, RemoteControlApplication.DisconnectedEventArgs e) {
		}

		private void OnSessionInputControlChanged(Object sender, EventArgs e) {
		}

		private void OnSessionHostMessage(Object sender, RemoteControlApplication.HostMessageEventArgs e) {
		}

		private void OnSessionPlaybackProgress (Object sender, RemoteControlApplication.PlaybackProgressEventArgs e)
		{
		}

		private void OnSessionPlaybackStateChanged (Object sender, RemoteControlApplication.PlaybackStateChangeEventArgs e)
		{
		}

		private void OnSessionSeekComplete (Object sender, EventArgs e)
		{
		}

		private void OnSessionTrialLicenseInformation(Object sender, RemoteControlApplication.TrialLicenseInformationEventArgs e) {
		}

		private void OnSessionHostServiceFeaturesChanged(Object sender, RemoteControlApplication.HostServiceFeaturesChangedEventArgs e) {
		}

		private void ApplyInitSettings(UInt32 fFeatures)
		{
		}

		private void OnSessionSuppressHostConsoleInputChanged(Object sender, RemoteControlApplication.SuppressHostConsoleInputChangedEventArgs e) {
		}

		private void OnSessionBlankHostScreenChanged(Object sender, RemoteControlApplication.BlankHostScreenChangedEventArgs e) {
		}

		private void OnManagedVisualEffectsChanged(Object sender, RemoteControlApplication.ManagedVisualEffectsChangedEventArgs e) {
		}

		private void OnSessionHostVersionAvailable (Object sender, RemoteControlApplication.HostVersionAvailableEventArgs e)
		{
		}
		#endregion

		#region ----- Event handlers from embedded data-driven screen handler -----
		//
		// Method:  HelpScreenClosed(Object sender, EventArgs e)
		//
		void HelpScreenClosed(Object sender, EventArgs e) {
		}

		//
		// Method:  UpdateUI()
		//
		void UpdateUI() {
		}

		//
		// Method:  OnRemoteControlViewResumePlayback(Object sender, EventArgs e)
		//
		void OnRemoteControlViewResumePlayback(Object sender, EventArgs e) {
		}

		//
		// Method:  OnRemoteControlViewPausePlayback(Object sender, EventArgs e)
		//
		void OnRemoteControlViewPausePlayback(Object sender, EventArgs e) {
		}

		//
		// Method:  OnRemoteControlViewPlaybackSpeedChanged(Object sender, PlaybackSpeedEnum e)
		//
		void OnRemoteControlViewPlaybackSpeedChanged(Object sender,  PlaybackSpeedEnum e) {
		}

		//
		// Method:  OnRemoteControlViewPlaybackPositionChanged(Object sender, Double e)
		//
		void OnRemoteControlViewPlaybackPositionChanged(Object sender,  Double e) {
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
		}

		//
		// Method:  DismissAlertView(ProxyAlertView AlertView, Int32 ButtonIndex)
		//
		void DismissAlertView(ProxyAlertView AlertView, Int32 ButtonIndex) {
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
		}

		//
		// Method:  NotifyConnectionDone()
		//
		void NotifyConnectionDone() {
		}

		//
		// Method:  NotifyConnectionBegin()
		//
		void NotifyConnectionBegin() {
		}

		//
		// Method:  InitializeBusyIndicator()
		//
		void InitializeBusyIndicator() {
		}

		//
		// Method:  BusyMessage(String Caption, String SubCaption, String ExtraDetail)
		//
		void BusyMessage(String Caption, String SubCaption = "", String ExtraDetail = "") {
		}

		//
		// Method:  HideBusyIndicator()
		//
		void HideBusyIndicator() {
		}
#endregion

#region ----- Keyboard shortcuts -----
		//
		// Method:  InitializeKeyboard()
		//
		void InitializeKeyboard() {
		}

		//
		// Method:  OnKeyboardAccessoryContextButtonAction(Object sender, Int32 Id)
		//
		void OnKeyboardAccessoryContextButtonAction(Object sender, Int32 Id) {
		}

		//
		// Method:  DisplayKeyboard()
		//
		public void DisplayKeyboard() {
		}

		//
		// Command:  DismissKeyboard
		//
		void DismissKeyboard() {
		}

		//
		// Method:  OnDataDrivenKeyboardViewDismissKeyboard(Object sender, EventArgs e)
		//
		public void OnDataDrivenKeyboardViewDismissKeyboard(Object sender, EventArgs e) {
		}
#endregion

#region ----- Alert view helper metoidsds -----
		//
		// Method:  ShowError(String ErrorMessageFmt, Boolean CloseOnDismiss, params Object[] Args)
		//
		void ShowError(String ErrorMessageFmt, Boolean CloseOnDismiss, params Object[] Args) {
		}

		//
		// Method:  ShowError(Exception Exc, Boolean CloseOnDismiss)
		//
		void ShowError(Exception Exc, Boolean CloseOnDismiss) {
		}

		//
		// Method:  TrialLicenseWarning(DateTime ExpirationDate, ProductTypeEnum ProductType)
		//
		void TrialLicenseWarning(DateTime ExpirationDate, PrxNetClient.ProductTypeEnum ProductType) {
		}

		//
		// Method:  CertificateWarning()
		//
		void CertificateWarning() {
		}
		
		//
		// Method:  ShowHostMessage(String Caption, Boolean AllowOk, Boolean AllowDisconnect, Boolean WaitForConnection, String MessageFmt, params Object[] Args)
		//
		void ShowHostMessage(String Caption, Boolean AllowOk, Boolean AllowDisconnect, Boolean WaitForConnection, String MessageFmt, params Object[] Args) {
		}
#endregion

#region ----- Sampler's connect management -----
		//
		// Method:  Connect()
		//
		void Connect() {
		}

		//
		// Method:  Disconnect(Boolean Terminate)
		//
		public void Disconnect(Boolean Terminate = false) {
		}

		//
		// Method:  UpdateConnectState(ConnectState NewState)
		//
		void UpdateConnectState(ConnectState NewState) {
		}
#endregion

#region ----- Local toolbar button methods -----
		//
		// Method:  RestoreButtonDraggerAction(UIPanGestureRecognizer GestureRecognizer)
		//
		public void RestoreButtonDraggerAction(UIPanGestureRecognizer GestureRecognizer) {
		}

		//
		// Method:  SnapRestoreButtonToCorner()
		//
		void SnapRestoreButtonToCorner() {
		}
#endregion

		//
		// Method:  ReleaseDesignerOutlets()
		//
		void ReleaseDesignerOutlets() {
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
