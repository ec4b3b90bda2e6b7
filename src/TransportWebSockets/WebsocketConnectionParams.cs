/*
 * Gathers the pieces of one websocket connection: the websocket stream, its PeerConnection, any
 * certificate error, the web proxy used and the underlying transport. The constructor stores each
 * argument unchanged, and the private setters keep every property read-only to other classes, so
 * the whole set can be handed on as a single value.
 */
using System.Net.Security;
using System.Runtime.CompilerServices;
using Proxy.Mono.Utility.PrxLog;
using Proxy.Mono.Transport.Websockets;
using Proxy.Mono.Transport.PrxNetClient;
using Proxy.Mono.Utility.PrxCom;
using Proxy.Mono.Utility.PrxPlatformInfo;

namespace Proxy.Mono.Transport.TransportWebSockets
{
	public class WebsocketConnectionParams
	{
        public WebsocketConnectionParams(WebsocketConnection websocket, PeerConnection connection, ProxyCertError certError, ProxyServerDef webProxy, ConnectionTransport transport)
		{
			Websocket = websocket;
            Connection = connection;
			CertError = certError;
			WebProxy = webProxy;
			Transport = transport;
		}

		public WebsocketConnection Websocket { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public PeerConnection Connection { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public ProxyCertError CertError { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public ProxyServerDef WebProxy { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public ConnectionTransport Transport { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	}
}
