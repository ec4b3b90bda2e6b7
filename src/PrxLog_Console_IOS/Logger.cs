using System;
using System.Threading;

namespace Proxy.Mono.Utility.PrxLog
{
    // The one logger of the program: every facade (Debug.Log, Tizen.Log, AppOutput, LogFacade, PrxLogger)
    // hands its messages to LogManager.Singleton, which passes them to the sinks that Main set up.
    public class Logger
    {
        private readonly string module;

        public Logger(string Module = "Master4Mobile")
        {
            module = Module;
        }

        public void Debug(string Message) => Logging.LogManager.Singleton.Write(LogLevel.Debug, module, Message);

        /// <summary>
        /// The module becomes "Module[Instance]". The module of this logger plays no part.
        /// </summary>
        public InstanceLogger GetInstanceLogger(string Module, string Instance) => new InstanceLogger(Module + "[" + Instance + "]");
    }

    public class InstanceLogger : Logger
    {
        /// <summary>
        /// A string is used as the module itself. Any other object gives its type name.
        /// </summary>
        public InstanceLogger(object Instance) : base(Instance as string ?? Instance.GetType().Name)
        {
        }
    }

    /// <summary>
    /// Ordered from most to least severe.
    /// </summary>
    public enum LogLevel
    {
        Error,
        Warning,
        Info,
        Debug
    }

    public static class LogConstants
    {
        public static readonly string PathSeparator = System.IO.Path.DirectorySeparatorChar.ToString();

        // The folder of the log files: the Documents folder's ProxyDiagnosticLogs
        public static string LOG_PATH
        {
            get
            {
                // The folder is created on every read, so callers can write to it at once.
                // CreateDirectory does nothing when the folder exists.
                var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + PathSeparator + "ProxyDiagnosticLogs";
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}

namespace Proxy.Mono.Utility.PrxLog.Logging
{
    public class LogManager
    {
        public static readonly LogManager Singleton = new LogManager();

        public IPrxLog Logger { get; set; }

        public MobileLog FileLogger { get; set; }

        public void Write(LogLevel Level, string Module, string Message)
        {
            int thread = Thread.CurrentThread.ManagedThreadId;
            // Read once into a local, so the sink that is null-checked is the same one that is
            // used, even if another thread replaces it.
            var sink = Logger;
            if (sink != null)
            {
                switch (Level)
                {
                    // The message is passed as the argument to "{0}", so braces in it are never
                    // read as format items.
                    case LogLevel.Error: sink.WriteError(Module, thread, "{0}", Message); break;
                    case LogLevel.Warning: sink.WriteWarning(Module, thread, "{0}", Message); break;
                    case LogLevel.Info: sink.WriteInfo(Module, thread, "{0}", Message); break;
                    // Debug and any other level go to WriteDebug.
                    default: sink.WriteDebug(Module, thread, "{0}", Message); break;
                }
            }
            // The file logger gets every message as well, whether or not a sink is set.
            FileLogger?.AddLogMessage(Level, Module, Message);
        }
    }
}
