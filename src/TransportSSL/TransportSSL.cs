/*
 * Declares the TLS transport types: a static Debug holder for a shared logger, a factory and
 * provider pair implementing ITlsUpgradeProviderFactory and ITlsUpgradeProvider, and a factory and
 * TransportSSL class implementing ITransportFactory and ITransport over a TcpClient. Each worker
 * class keeps its SslProtocols choice in a private static field, with a static Initialize method
 * and setter, so that choice belongs to the class and not to one instance. Per-instance fields
 * hold the SslStream, a lock object, disposal and closing flags, ProxyCertError records and an
 * InstanceLogger. Most methods and accessors carry MethodImpl(NoInlining), which stops the JIT
 * from inlining them into callers.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Proxy.Mono.Transport.PrxNetClient;
using Proxy.Mono.Utility.PrxCom;
using Proxy.Mono.Utility.PrxLog;

namespace Proxy
{
    /// <summary>
    /// With no access modifier this class is internal, so Debug.Log is one static field reachable
    /// from any code in this assembly.
    /// </summary>
    static class Debug
    {
        public static Proxy.Mono.Utility.PrxLog.Logger Log;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Debug()
        {
            // The static constructor runs once, before Debug is first used; Log stays null until
            // some caller assigns a Logger, so readers can get null.
            Log = null;
        }
    }
}

namespace Proxy.Mono.Transport.TransportSSL
{
    #region Transport Upgrade = TlsUpgradeProvider
    public class TlsUpgradeProviderFactory : ITlsUpgradeProviderFactory
    {
        //==================================================================================
        // Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TlsUpgradeProviderFactory()
        {
        }


        //==================================================================================
        // Methods
    }

    /// <summary>
    /// Implements IDisposable, so an owner ends it with Dispose; Close is also public.
    /// </summary>
    public class TlsUpgradeProvider : ITlsUpgradeProvider, IDisposable
    {
        //==================================================================================
        // Variables

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize(SslProtocols sslProtocols = SslProtocols.Tls12)
        {
        }

        /// <summary>
        /// Write-only and static, so assigning it is not tied to any one provider instance.
        /// </summary>
        public static SslProtocols UseSslProtocols
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Reads the isDisposed field; the private setter means only this class can change the
        /// disposal state.
        /// </summary>
        public bool IsDisposed
        {
            get { return isDisposed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// Static, so one value is shared by every TlsUpgradeProvider; it is SslProtocols.None
        /// (zero) until assigned.
        /// </summary>
        private static SslProtocols useSslProtocols;
        private bool isDisposed;
        private bool trustedSslCertificate;

        private object thisLock;

        private ProxyCertError LastCertError;
        private TLSUpgradeParams CurrentUpgradeParams;

        private SslStream upgradedSslStream;
        private bool isClosing;
        private InstanceLogger instanceLogger;

        /// <summary>
        /// Write-only, so code in this class reads the upgradedSslStream field directly.
        /// </summary>
        private SslStream UpgradedSslStream
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Private and write-only; the isClosing field holds the readable flag.
        /// </summary>
        private bool IsClosing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// A get-only auto-property can be assigned only in a constructor or initializer of this
        /// class.
        /// </summary>
        private InstanceLogger Log
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        //==================================================================================
        // Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TlsUpgradeProvider()
        {
            
        }
        
        //==================================================================================
        // Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
        }

        /// <summary>
        /// Write-only; trustedSslCertificate is the per-instance field of the same name.
        /// </summary>
        public bool TrustedSSLCertificate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        //==================================================================================
        // Protected Methods - Overrides

        //==================================================================================
        // Public Methods - Overrides

        //==================================================================================
        // Methods
    }
    #endregion // Transport Upgrade = TlsUpgradeProvider


    #region Transport = TransportSSL

    /// <summary>
    /// Factory for TransportSSL, created through its public parameterless constructor.
    /// </summary>
    public class TransportSSLFactory : ITransportFactory
    {
        //==================================================================================
        // Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransportSSLFactory()
        {
        }


        //==================================================================================
        // Methods
    }

    /// <summary>
    /// Holds a TcpClient and an SslStream side by side per instance, along with HostName and
    /// certificate error records.
    /// </summary>
    public class TransportSSL : ITransport, IDisposable
    {
        //==================================================================================
        // Variables

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize(SslProtocols sslProtocols = SslProtocols.Tls12)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransportSSL()
        {
        }

        public static SslProtocols UseSslProtocols
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// Static, shared by every TransportSSL; zero (SslProtocols.None) until assigned.
        /// </summary>
        private static SslProtocols useSslProtocols;
        private bool isDisposed;
        /// <summary>
        /// Per-instance flag matching the write-only FlushAfterEveryWrite property.
        /// </summary>
        private bool flushAfterEveryWrite;
        private bool trustedSslCertificate;

        private object thisLock;

        /// <summary>
        /// A private field despite its PascalCase name; it is not a property.
        /// </summary>
        private string HostName;

        private bool allowUntrustedCertificate;

        private TcpClient tcpClient;
        private SslStream sslStream;
        private bool closing;

        /// <summary>
        /// Two separate ProxyCertError fields per instance, CertErrorWithAction and LastCertError.
        /// </summary>
        private ProxyCertError CertErrorWithAction;
        private ProxyCertError LastCertError;

        private InstanceLogger instanceLogger;

        //==================================================================================
        // Constructors

        //==================================================================================
        // Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// terminate defaults to false, so Close() with no argument is the same call as
        /// Close(false).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close(bool terminate = false)
        {
        }

        /// <summary>
        /// Write-only; allowUntrustedCertificate is the matching field, kept apart from
        /// trustedSslCertificate.
        /// </summary>
        public bool AllowUntrustedCertificate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        //==================================================================================
        // Public Transport Methods
        public TransportProtocols TransportProtocol
        {
            // Get-only auto-property, assignable only in a constructor or initializer.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Get-only, so callers can read the connection state but never set it.
        /// </summary>
        public bool Connected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// NeedFlush is read-only while FlushAfterEveryWrite below is write-only; the two are
        /// separate members.
        /// </summary>
        public bool NeedFlush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool FlushAfterEveryWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool TrustedSSLCertificate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Get-only string property, readable by callers and not settable from outside.
        /// </summary>
        public string SecurityLevelString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        private InstanceLogger Log
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        //==================================================================================
        // Protected Methods - Overrides

        //==================================================================================
        // Public Methods - Overrides
    }
    #endregion
}
