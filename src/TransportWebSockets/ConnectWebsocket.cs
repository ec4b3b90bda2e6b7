/*
 * Holds the settings and socket-level objects for a single WebSocket connection attempt: the
 * transport protocol, destination host and port, certificate policy and error object, plus a
 * TcpClient, NetworkStream and SslStream. Private write-only properties assign each setting into
 * its Attribute_ backing field. IsDisposed and Finished can be read by anyone, but only this class
 * can change them. The constructor takes the same settings plus a web proxy definition, which goes
 * into an auto-property instead of a backing field.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Proxy.Mono.Transport.PrxNetClient;
using Proxy.Mono.Transport.Websockets;
using Proxy.Mono.Utility.PrxCom;
using Proxy.Mono.Utility.PrxLog;
using Proxy.Mono.Utility.PrxPlatformInfo;

namespace Proxy.Mono.Transport.TransportWebSockets
{
    public class ConnectWebsocket : IDisposable
    {
        private bool Attribute_IsDisposed;
        private bool Attribute_Finished;
        private TransportProtocols Attribute_TransportProtocol;
        private string Attribute_Destination;
        private int Attribute_Port;
        private bool Attribute_AllowUntrustedCertificate;
        private ProxyCertError Attribute_CertError;

        private TcpClient tcpClient;
        private NetworkStream networkStream;
        /// <summary>
        /// The TLS stream is kept beside the raw TCP client and network stream, so each layer of
        /// the connection can be reached from this one instance.
        /// </summary>
        private System.Net.Security.SslStream sslStream;

        private bool TrustedSSLCertificate;

        private ProxyCertError LastCertError;

        private InstanceLogger instanceLogger;

        /*
         * Creates a Websockets connection.
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectWebsocket(TransportProtocols protocol, string destination, int port,
                    bool allowUntrustedCertificate, ProxyCertError certError, ProxyServerDef webProxy)
        {

        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// The setter is private, so only this class can mark the attempt as disposed.
        /// </summary>
        public bool IsDisposed { [MethodImpl(MethodImplOptions.NoInlining)] private set => this.Attribute_IsDisposed = value; [MethodImpl(MethodImplOptions.NoInlining)] get => this.Attribute_IsDisposed; }

        public bool Finished { [MethodImpl(MethodImplOptions.NoInlining)] private set => this.Attribute_Finished = value; [MethodImpl(MethodImplOptions.NoInlining)] get => this.Attribute_Finished; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cleanup()
        {

        }
        /// <summary>
        /// These properties are write-only and assign straight to their Attribute_ fields, so code
        /// in this class reads the values from those fields.
        /// </summary>
        private TransportProtocols Protocol { [MethodImpl(MethodImplOptions.NoInlining)] set => this.Attribute_TransportProtocol = value; }
        private string Destination { [MethodImpl(MethodImplOptions.NoInlining)] set => this.Attribute_Destination = value; }
        private int Port { [MethodImpl(MethodImplOptions.NoInlining)] set => this.Attribute_Port = value; }
        private bool AllowUntrustedCertificate { [MethodImpl(MethodImplOptions.NoInlining)] set => this.Attribute_AllowUntrustedCertificate = value; }
        private ProxyCertError CertError { [MethodImpl(MethodImplOptions.NoInlining)] set => this.Attribute_CertError = value; }

        /// <summary>
        /// Unlike the other settings, WebProxy has a getter as well as a setter and no Attribute_
        /// backing field.
        /// </summary>
        private ProxyServerDef WebProxy { [MethodImpl(MethodImplOptions.NoInlining)] set; get; }

        /// <summary>
        /// Returns whatever instanceLogger holds, which is null until something assigns it.
        /// </summary>
        private InstanceLogger Log { [MethodImpl(MethodImplOptions.NoInlining)] get => this.instanceLogger; }

    }
}
