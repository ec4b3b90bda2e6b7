/*
 * Declares part of WebsocketConnection, a Stream that runs a websocket handshake against a server
 * while it is being constructed. Its synchronous Stream calls block on their async counterparts.
 * The file also declares ConnectionTransport, which holds the TCP client, the network stream and
 * the TLS stream beneath a connection. The constructor stores the endpoint and stream settings and
 * then starts the handshake. The header check below is one step of that handshake: it rejects
 * unacceptable upgrade responses and returns the server's accept key through a ref argument.
 */
using System.Net.Sockets;
using System.Net.Security;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using Proxy.Mono.Utility.PrxLog;

namespace Proxy.Mono.Transport.Websockets
{
	public partial class WebsocketConnection : Stream
	{
		/// <summary>
		/// Only protocol version 13 is accepted; a Sec-WebSocket-Version reply with any other value
		/// fails validation.
		/// </summary>
		private const string WEBSOCKET_VERSION = "13";
		/// <summary>
		/// Fixed GUID that the WebSocket protocol defines for deriving the Sec-WebSocket-Accept
		/// value from the client's key.
		/// </summary>
		private const string WEBSOCKET_SEC_GUID = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
		private const string WEBSOCKET_URI_GWS = "/ws/gws/";
		private const string WEBSOCKET_URI_HOST = "/ws/host/";
		private const int WEBSOCKET_MASK_SIZE = 4;
		/// <summary>
		/// Largest possible frame header: 2 fixed bytes, plus 8 bytes of extended payload length,
		/// plus the 4-byte mask, gives 14.
		/// </summary>
		private const int WEBSOCKET_MAX_HEADER_LENGTH = 14;
		private const int TRANSPORT_BUFFER_SIZE = 16384; //16K
        private InstanceLogger instanceLogger;

		public enum WebsocketServerType
		{
			HOST = 0,
			GWS = 1,
		}

		public WebsocketConnection(string serverHost, int serverPort, WebsocketServerType serverType, bool secureConnection, bool usingWebProxy, bool tunneling, Stream connectionStream)
		{
            instanceLogger = new InstanceLogger(this);

			ServerHost = serverHost;
			ServerPort = serverPort;
			ServerType = serverType;
			SecureConnection = secureConnection;
			ConnectionStream = connectionStream;
			UsingWebProxy = usingWebProxy;
			Tunneling = tunneling;

			ServerWebsocket = true;
			// Blocks the constructor until the handshake finishes. If the handshake task throws,
			// Result rethrows it wrapped in an AggregateException, so construction fails instead
			// of leaving HandshakeSuccessful false.
			HandshakeSuccessful = HandshakeWebsocketServer().Result;
		}

		public bool UsesSslStream { get; }

		public string SecurityLevelString { get; }

		public bool FlushAfterEveryWrite { get; set; }

		public override bool CanRead { get; }
		public override bool CanSeek { get; }
		public override bool CanWrite { get; }
		public override long Length { get; }
		public override long Position { get; set;  }

		/// <summary>
		/// The length of a websocket stream cannot be set.
		/// </summary>
		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Runs WriteAsync on the thread pool and waits, so its continuations do not need the
		/// caller's synchronization context. Failures reach the caller wrapped in an
		/// AggregateException from Wait.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			Task.Run(async () =>
			{
				await WriteAsync(buffer, offset, count);
			}).Wait();
		}

		public override void EndWrite(IAsyncResult asyncResult)
		{
			//Nothing to do here
		}

		public override void Flush()
		{
			// Same blocking pattern as Write, applied to FlushAsync.
			Task.Run(async () =>
			{
				await FlushAsync();
			}).Wait();
		}

		public override void Close()
		{
			// Blocks until CloseAsync completes, using the same thread-pool pattern as Write.
			Task.Run(async () =>
			{
				await CloseAsync();
			}).Wait();
		}

		/// <summary>
		/// The status line must be exactly "HTTP/1.1 101 Switching Protocols". Any
		/// Sec-WebSocket-Version field must equal 13; a missing one passes. Any
		/// Sec-WebSocket-Extensions field is rejected, whatever its value. The accept key is copied
		/// out only when that field is present; otherwise accept_key keeps the caller's value, and
		/// if the field repeats, the last one wins. All key and status comparisons are exact and
		/// case-sensitive.
		/// </summary>
		private void ValidateHTTPHeaderFromServer(HTTPResponseHeader http_header, ref string accept_key)
		{
			//HTTP Status
			if(http_header.HTTPResponseStatus != "HTTP/1.1 101 Switching Protocols")
			{
				throw new Exception("Unexpected HTTP status from websocket server: \n" + http_header.ToString());
			} 
			for(int i = 0; i < http_header.Fields.Count; i++)
			{
				//Websocket version
				if(http_header.Fields[i].Key == "Sec-WebSocket-Version" && http_header.Fields[i].Value != WEBSOCKET_VERSION)
				{
					throw new Exception("Unexpected Websocket version from websocket server: \n" + http_header.ToString());
				}
				//Websocket extensions
				if(http_header.Fields[i].Key == "Sec-WebSocket-Extensions")
				{
					throw new Exception("Unexpected Websocket extensions from websocket server: \n" + http_header.ToString());
				}
                //Accept key
				if(http_header.Fields[i].Key == "Sec-WebSocket-Accept")
				{
					accept_key = http_header.Fields[i].Value;
				}
			}
		}

		#region Privates

		/// <summary>
		/// Endpoint and mode settings stored by the constructor; because the setters are private,
		/// only code inside this class can change them.
		/// </summary>
		public string ServerHost { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public int ServerPort { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public WebsocketServerType ServerType { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool SecureConnection { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public Stream ConnectionStream { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool UsingWebProxy { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool Tunneling { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool ServerWebsocket { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool HandshakeSuccessful { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool ReadEndOfStream { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool TransportError { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool IsClosing { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool CloseReceived { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public bool CloseSent { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        private SemaphoreSlim CloseReceivedEventAsync { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		private int BytesLeftInFrame { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		private int MaskingPosInFrame { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		private byte[] CurrentReadFrameMask { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		private byte[] CurrentWriteFrameMask { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		private byte[] ReadHeader { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		private byte[] WriteHeader { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private TransportBuffer SendTransportBuffer { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		private string ServerAbsoluteURL { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		private string ServerHostAndPort { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		private string ServerRelativePath { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        private InstanceLogger Log { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		#endregion
	}
}

namespace Proxy.Mono.Transport.TransportWebSockets
{
	/// <summary>
	/// Holds a TCP client and the streams layered on it, together with a flag saying whether the
	/// TLS certificate was trusted. All four properties have public setters, so holders can replace
	/// them after construction.
	/// </summary>
	public class ConnectionTransport
	{
		public ConnectionTransport(TcpClient tcpClient, NetworkStream networkStream, SslStream sslStream, bool trustedSSLCertificate)
		{
			TcpClient = tcpClient;
			NetworkStream = networkStream;
			SslStream = sslStream;
			TrustedSSLCertificate = trustedSSLCertificate;
		}

		public TcpClient TcpClient { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public NetworkStream NetworkStream { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public SslStream SslStream { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public bool TrustedSSLCertificate { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
	}
}
