/*
 * Defines a WebSocket transport that implements ITransport and IDisposable, along with a factory
 * type for it. The transport keeps its connection settings (protocol, destination, port,
 * certificate policy, target URL), a lock object, a pending ConnectWebsocket attempt, the live
 * WebsocketConnection and its ConnectionTransport, and a WSState value with a close-request flag.
 * Several public properties are write-only and store into TransportAttribute_ fields.
 * TrustedSSLCertificate is the exception: it forwards straight to the connection object.
 */
using System;
using System.Net.Security;
using System.Runtime.CompilerServices;
using Proxy.Mono.Transport.PrxNetClient;
using Proxy.Mono.Transport.Websockets;
using Proxy.Mono.Utility.PrxCom;
using Proxy.Mono.Utility.PrxLog;
using Proxy.Mono.Utility.PrxPlatformInfo;

namespace Proxy.Mono.Transport.TransportWebSockets
{
    public class TransportWebSocketsFactory : ITransportFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransportWebSocketsFactory()
        {

        }
    }

    public class TransportWebSockets : ITransport, IDisposable
    {
        /// <summary>
        /// None is the enum's zero value, so a State field that has never been assigned reads as
        /// None.
        /// </summary>
        enum WSState
        {
            None,
            Connecting,
            Connected,
            PeerDisconnected,
            Error,
            Closing,
            Closed,
        }

        private bool TransportAttribute_AllowUntrustedCertificate;
        private bool TransportAttribute_IsDisposed;
        private bool TransportAttribute_FlushAfterEveryWrite;
        private TransportProtocols Protocol;
        private string Destination;
        private int Port;
        private ProxyCertError CertError;
        private Uri TargetUrl;

        /// <summary>
        /// A lock target of type object that stays null until assigned; passing a null object to
        /// lock throws ArgumentNullException.
        /// </summary>
        private object StateLock;
        /// <summary>
        /// Holds the ConnectWebsocket instance for the attempt in progress, separate from
        /// WSConnection, which holds the connection itself.
        /// </summary>
        private ConnectWebsocket CurrentConnectionAttempt;

        private WebsocketConnection WSConnection;
        private ConnectionTransport WSTransport;

        private WSState State;
        private bool CloseRequested;

        private Exception LastError;
        private ProxyCertError LastCertError;

        private InstanceLogger instanceLogger;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransportWebSockets()
        {
            // we're not initialized upon instantiation. The factory calls the appropriate methods
            // to set up the instance.

        }



        /*
         * Actively dispose of the instance, dereferencing all the objects in this class.
         *
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// The setter is private, so callers can read the disposed flag but cannot change it.
        /// </summary>
        public bool IsDisposed { [MethodImpl(MethodImplOptions.NoInlining)] private set => this.TransportAttribute_IsDisposed = value; [MethodImpl(MethodImplOptions.NoInlining)] get => this.TransportAttribute_IsDisposed; }


        /*
         * Close the transport. This can be called upon an active or inactive transport. It closes the connection
         * but does not clean up allocated resources.
         *
         * The Terminate parameter indicates whether to close the transport gracefully or whether to simply cancel
         * any operations and close it "abortively".
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close(bool Terminate = false)
        {

        }
        /// <summary>
        /// This is write-only: it stores into TransportAttribute_AllowUntrustedCertificate and has
        /// no getter.
        /// </summary>
        public bool AllowUntrustedCertificate { [MethodImpl(MethodImplOptions.NoInlining)] set => this.TransportAttribute_AllowUntrustedCertificate = value; }

        /// <summary>
        /// These getter-only auto-properties can only be assigned in a constructor of this class;
        /// otherwise they keep their default of false, null or the enum's zero value.
        /// </summary>
        public TransportProtocols TransportProtocol { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool Connected { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool NeedFlush { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool FlushAfterEveryWrite
        {
            // This is write-only and stores into TransportAttribute_FlushAfterEveryWrite, so the
            // class reads that field directly.
            [MethodImpl(MethodImplOptions.NoInlining)] set => this.TransportAttribute_FlushAfterEveryWrite = value;
        }

        /// <summary>
        /// The value goes to WSConnection and not to a field of this class, so WSConnection must be
        /// set before this is assigned; if it is null, the assignment throws
        /// NullReferenceException.
        /// </summary>
        public bool TrustedSSLCertificate { [MethodImpl(MethodImplOptions.NoInlining)] set => this.WSConnection.TrustedSSLCertificate = value; }

        public string SecurityLevelString { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Its (object sender, ProxyServerDef[] list) signature fits an event handler that receives
        /// the configured web proxies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WebProxyConfigurationComplete(object Sender, ProxyServerDef[] Proxies)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogWebProxies(ProxyServerDef[] list)
        {

        }

        /// <summary>
        /// Takes the calling function's name along with the certificate error, so a logged entry
        /// can record where the error was seen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogCertError(string funcName, ProxyCertError certError)
        {

        }

        /// <summary>
        /// Returns whatever instanceLogger holds, which is null until something assigns it.
        /// </summary>
        private InstanceLogger Log { [MethodImpl(MethodImplOptions.NoInlining)] get => this.instanceLogger; }


    }
}
