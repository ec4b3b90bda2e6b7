/*
 * Keeps the settings for checking a server certificate: whether untrusted certificates may be
 * accepted, the ProxyCertError value to act on, and the expected host name. The constructor writes
 * all three through private setters, so they can only change from inside this class. The Log
 * property builds a per-instance logger from the shared Debug.Log on each read.
 */
using System.Runtime.CompilerServices;
using Proxy.Mono.Utility.PrxCom;
using Proxy.Mono.Utility.PrxLog;

namespace Proxy.Mono.Utility.PrxSecSSL
{
    public class SSLCertificateValidation
    {
        /// <summary>
        /// Stores the arguments unchanged; hostName is not checked for null or empty here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SSLCertificateValidation(bool allowUnstrustedCertificate, ProxyCertError certErrorWithAction, string hostName)
        {
            AllowUnstrustedCertificate = allowUnstrustedCertificate;
            CertErrorWithAction = certErrorWithAction;
            HostName = hostName;
        }

        private bool allowUntrustedCertificate;
        public bool AllowUnstrustedCertificate
        {
            get { return allowUntrustedCertificate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { allowUntrustedCertificate = value; }
        }

        private ProxyCertError certErrorWithAction;
        public ProxyCertError CertErrorWithAction
        {
            get { return certErrorWithAction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { certErrorWithAction = value; }
        }

        private string hostName;
        public string HostName
        {
            get { return hostName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { hostName = value; }
        }

        private InstanceLogger instanceLogger;
        /// <summary>
        /// Each read calls GetInstanceLogger again, tagged "SSLCertificateVerification" and this
        /// object's ToString() text. Debug.Log must be assigned before the first read, or the call
        /// fails with a NullReferenceException.
        /// </summary>
        private InstanceLogger Log
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Debug.Log.GetInstanceLogger("SSLCertificateVerification", this.ToString());
        }
    }
}
