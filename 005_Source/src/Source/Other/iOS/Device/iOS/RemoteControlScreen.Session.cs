using Foundation;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.Mono.IOS.CommonControls;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	public partial class RemoteControlScreen
	{
		RemoteControlSessionInfo session;
		RemoteControlApplication rcApp;
		PrxGraphicsDisplayIOS display;
		BusyViewController busyIndicator;
		ProxyAlertView alertView;
		ConnectState connectState;
		string hostVersion;

		// The session this screen shows.
		public RemoteControlSessionInfo Session
		{
			get => session;
			set => session = value;
		}

		public PrxGraphicsDisplayIOS Display => display;

		public ConnectState ConnectState => connectState;

		public string HostVersion => hostVersion;

		// The realm the gateway credentials are kept under, for this session's gateway.
		NSUrlProtectionSpace GatewayProtectionSpace =>
			new NSUrlProtectionSpace(session.GatewayAddress, session.GatewayPort, session.GatewayProtocol, "Gateway", "Plain");
	}
}
