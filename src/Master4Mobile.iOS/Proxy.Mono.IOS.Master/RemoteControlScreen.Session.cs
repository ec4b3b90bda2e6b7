using Foundation;
using Proxy.Mono.ClientSDK.PrxRC;
using Proxy.NetClient;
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
		KeyboardSender keySender;
		DataDrivenKeyboardView keyboard;
		RemoteControlView.PointerModeEnum pointerMode;

		// The session this screen shows.
		public RemoteControlSessionInfo Session
		{
			get => session;
			set => session = value;
		}

		public PrxGraphicsDisplayIOS Display => display;

		public ConnectState ConnectState => connectState;

		public string HostVersion => hostVersion;

		// The session goes first in the recent hosts (or recordings) list.
		void AddToRecentList()
		{
			// Hosts and recordings are kept in separate lists, both keyed by SessionKey.
			var recent = session.ItemType == RemoteControlSessionInfo.ItemTypeEnum.Recording ? RemoteControlSessionList.RecentRecordings : RemoteControlSessionList.RecentHosts;
			// A missing key gives null.
			var entry = recent[session.SessionKey];
			if (entry == null)
				recent.AddExisting(session);
			else
			{
				// A known entry only gets a new connect time and is saved; a new one is added as
				// is.
				entry.LastConnectTime = System.DateTime.Now;
				recent.Save();
			}
		}

		// The realm the gateway credentials are kept under, for this session's gateway.
		NSUrlProtectionSpace GatewayProtectionSpace =>
			new NSUrlProtectionSpace(session.GatewayAddress, session.GatewayPort, session.GatewayProtocol, "Gateway", "Plain");
	}
}
