using System;

namespace Proxy.Mono.Utility.PrxLog;

// A log sink: the platform logger (console, native log) or the logging service that LogManager hands messages to.
public interface IPrxLog
{
    IntPtr LoggerContext { set; }

    void WriteError(string module, int threadId, string format, params object[] arguments);

    void WriteDebug(string module, int threadId, string format, params object[] arguments);

    void WriteInfo(string module, int threadId, string format, params object[] arguments);

    void WriteWarning(string module, int threadId, string format, params object[] arguments);

    void WriteException(string module, int threadId, Exception ex);

    /// <summary>
    /// The default does nothing, so sinks that write immediately need not implement it. Sinks that
    /// buffer provide their own.
    /// </summary>
    void Flush() { }
}
