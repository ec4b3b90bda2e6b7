/*
 * Carries the certificate, chain and SslPolicyErrors of a failed SSL check along with the
 * exception. The private setters let only code inside this class assign them.
 */
using System;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace Proxy.Mono.Utility.PrxSecSSL
{
    public class SslException : Exception
    {
        #region Fields        
        private X509Certificate certificate;
        public X509Certificate Certificate
        {
            get { return certificate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { certificate = value; }
        }

        private X509Chain chain;
        public X509Chain Chain
        {
            get { return chain; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { chain = value; }
        }

        /// <summary>
        /// SslPolicyErrors is a flags enum, so one value can combine causes, e.g.
        /// RemoteCertificateNameMismatch | RemoteCertificateChainErrors.
        /// </summary>
        private SslPolicyErrors policyError;
        public SslPolicyErrors PolicyError
        {
            get { return policyError; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { policyError = value; }
        }
        #endregion
    }
}
