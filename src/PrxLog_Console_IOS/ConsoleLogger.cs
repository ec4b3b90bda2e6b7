/*
 * Implements IPrxLog by sending every level-specific write call, and exceptions as their ToString
 * text, into one private WriteLog. The console is switched to UTF-8 once, when the type is first
 * used.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

namespace Proxy.Mono.Utility.PrxLog;

public class ConsoleLogger : IPrxLog
{
    static ConsoleLogger()
    {
        // Runs once per process before the type is first used, so every instance shares the UTF-8
        // output setting.
        Console.OutputEncoding =System.Text.Encoding.UTF8;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ConsoleLogger()
    {
    }

    public IntPtr LoggerContext
    {
        [MethodImpl(MethodImplOptions.NoInlining)] set { }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteError(string module, int threadId, string format, params object[] arguments)
    {
        WriteLog(module, threadId,  format, arguments);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteDebug(string module, int threadId, string format, params object[] arguments)
    {
        WriteLog(module, threadId, format, arguments);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteInfo(string module, int threadId, string format, params object[] arguments)
    {
        WriteLog(module, threadId, format, arguments);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteWarning(string module, int threadId, string format, params object[] arguments)
    {
        WriteLog(module, threadId, format, arguments);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteException(string module, int threadId, Exception ex)
    {
        // The exception text is passed as the format string with no arguments, so arguments
        // arrives as an empty array.
        WriteLog(module, threadId, ex.ToString());
    }

    /// <summary>
    /// Because of Conditional("TEST"), builds without that symbol drop every call to this method,
    /// along with its argument evaluation such as ex.ToString().
    /// </summary>
    [Conditional("TEST")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WriteLog(string module, int threadId, string format, params object[] arguments)
    {
    }
}
