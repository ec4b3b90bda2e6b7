using System;
using System.Web;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
	public partial class RecentWebConsoleViewController
	{
		// The web consoles the user keeps.
		readonly WebConsoleList WebConsoles = new WebConsoleList();

		// A host link of a web console page (m4m://open?gateway=...&protocol=tcp&port=...&host=... or &recording=...)
		// opens a session to that host or recording; an invalid one tells what is wrong with it.
		public bool HandleUrl(NSUrl Url)
		{
			// A URL without a query gives an empty string, so every parameter is missing and the
			// first check reports the gateway.
			var query = HttpUtility.ParseQueryString(Url.Query ?? "");
			string gateway = query["gateway"], protocol = query["protocol"], host = query["host"], recording = query["recording"];
			string error = null;
			// Port stays 0 unless it parses; only 1 to 65535 is accepted, so "0", "70000" or "abc"
			// are rejected.
			int port = 0;
			// Only the first failing check is reported, e.g. a URL missing both gateway and
			// protocol names only the gateway.
			if (string.IsNullOrEmpty(gateway))
				error = strings.Message_InvalidURL_MissingGatewayAddress;
			else if (string.IsNullOrEmpty(protocol))
				error = strings.Message_InvalidURL_MissingGatewayProtocol;
			else if (string.IsNullOrEmpty(host) && string.IsNullOrEmpty(recording))
				error = strings.Message_InvalidURL_MissingHostOrSession;
			else if (!int.TryParse(query["port"], out port) || port <= 0 || port > 65535)
				error = strings.Message_InvalidURL_InvalidPort;
			else if (protocol.Equals("udp", StringComparison.OrdinalIgnoreCase))
				error = strings.Message_InvalidURL_UDPProtocolNOTSupported;
			else if (!protocol.Equals("tcp", StringComparison.OrdinalIgnoreCase))
				error = string.Format(strings.Message_InvalidURL_UnsupportedProtocol_Formatted, protocol);
			if (error != null)
			{
				var alert = UIAlertController.Create(strings.Caption_Error, error, UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create(strings.Button_OK, UIAlertActionStyle.Default, null));
				// Shown on the top view controller so the alert appears whatever screen is
				// showing.
				NavigationController.TopViewController.PresentViewController(alert, true, null);
				return false;
			}
			// Host wins: with both host and recording given, a host session opens.
			var isRecording = string.IsNullOrEmpty(host);
			// Protocol is stored lowercased, e.g. "TCP" becomes "tcp"; by now it can only be tcp.
			var session = new RemoteControlSessionInfo(protocol.ToLowerInvariant(), gateway, port,
				isRecording ? RemoteControlSessionInfo.ItemTypeEnum.Recording : RemoteControlSessionInfo.ItemTypeEnum.Host,
				isRecording ? recording : host, query["user"], null, isRecording ? recording : host, null);
			((MainTabBarController)TabBarController).OpenSessionDirect(session);
			return true;
		}
	}
}
