/*
 * Exception that carries the cause of a websocket connection failure together with the certificate
 * error and web proxy involved. The base constructor gets no arguments, so the cause is kept only
 * in the Exception property, not in InnerException, and Message keeps its default text.
 */
using System;
using System.Runtime.CompilerServices;
using Proxy.Mono.Transport.Websockets;
using Proxy.Mono.Utility.PrxCom;
using Proxy.Mono.Utility.PrxPlatformInfo;

namespace Proxy.Mono.Transport.TransportWebSockets
{
	public class WebsocketConnectionException : Exception
	{
		public WebsocketConnectionException(Exception exception, ProxyCertError certError, ProxyServerDef webProxy)
		{
			Exception = exception;
			CertError = certError;
			WebProxy = webProxy;
		}

		public Exception Exception { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public ProxyCertError CertError { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public ProxyServerDef WebProxy { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	}
}
