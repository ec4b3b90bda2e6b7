using System;

namespace Proxy.Mono.Utility.PrxCom
{
    // The certificate errors of a secure connection, and those the user chose to accept.
    [Flags]
    public enum ProxyCertError
    {
        /// <summary>
        /// Flags: values combine, so UntrustedRoot | Expired is 5.
        /// </summary>
        None = 0,
        UntrustedRoot = 1,
        NameMismatch = 2,
        Expired = 4
    }
}
