/*
 * Holds one static Logger that other classes reach as Debug.Log.
 */
using Proxy.Mono.Utility.PrxLog;
using System.Runtime.CompilerServices;

namespace Proxy
{
    static class Debug
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Debug()
        {
        }

        public static Logger Log;
    }
}
