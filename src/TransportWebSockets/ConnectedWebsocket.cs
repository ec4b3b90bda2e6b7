/*
 * Pairs a WebsocketConnection with the PeerConnection it serves, so both can be passed around as
 * one value. The constructor sets each of them once, and from outside they can only be read
 * afterwards.
 */
using System.Runtime.CompilerServices;
using Proxy.Mono.Utility.PrxLog;
using Proxy.Mono.Transport.Websockets;
using Proxy.Mono.Transport.PrxNetClient;
using Proxy.Mono.Utility.PrxCom;
using Proxy.Mono.Utility.PrxPlatformInfo;

namespace Proxy.Mono.Transport.TransportWebSockets
{
	public class ConnectedWebsocket
	{
        public ConnectedWebsocket(WebsocketConnection websocket, PeerConnection connection)
		{
			Websocket = websocket;
            Connection = connection;
		}

		public WebsocketConnection Websocket { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public PeerConnection Connection { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	}
}
