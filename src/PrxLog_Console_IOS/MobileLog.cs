using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Proxy.Mono.Utility.PrxLog
{
    // Writes the log messages to a dated file in its folder; FlushLogMessages writes what is queued.
    public class MobileLog
    {
        /// <summary>
        /// Static, so ConfigureLogMaintenance sets one policy for every MobileLog.
        /// </summary>
        private static LogRetentionPolicy retentionPolicy;
        private readonly string folder;
        private readonly string prefix;
        private readonly List<string> pending = new List<string>();

        public MobileLog(string Folder, string Prefix = "Master4Mobile")
        {
            folder = Folder;
            prefix = Prefix;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// One file per local day. The name is worked out at flush time, so messages queued before
        /// midnight and flushed after it go into the new day's file.
        /// </summary>
        public string LogFileName => Path.Combine(folder, prefix + "-" + DateTime.Now.ToString("yyyyMMdd") + ".log");

        public void AddLogMessage(LogLevel Level, string Module, string Message)
        {
            // Only queued: nothing reaches the disk until FlushLogMessages. The timestamp, in
            // round-trip format, is taken when the message is added.
            lock (pending)
                pending.Add($"{DateTime.Now:O} {Level} {Module}: {Message}");
        }

        public void FlushLogMessages()
        {
            lock (pending)
            {
                // Returns before the retention pass when nothing is queued.
                if (pending.Count == 0)
                    return;
                // Clearing only after the append keeps the messages queued if the write throws.
                File.AppendAllLines(LogFileName, pending, Encoding.UTF8);
                pending.Clear();
            }
            // Old files are deleted outside the lock, so adding messages never waits on the
            // deletion.
            retentionPolicy?.Apply(folder);
        }

        public static void ConfigureLogMaintenance(LogRetentionPolicy Policy)
        {
            retentionPolicy = Policy;
        }
    }

    /// <summary>
    /// A file name pattern for Directory.EnumerateFiles, where * matches any run of characters.
    /// </summary>
    public class LogNamePattern
    {
        public LogNamePattern(string Pattern) { this.Pattern = Pattern; }

        public string Pattern { get; }
    }

    public class LogZipPattern : LogNamePattern
    {
        public LogZipPattern(string Pattern) : base(Pattern) { }
    }

    // Deletes log files older than the retention days whose names match one of its patterns.
    public class LogRetentionPolicy
    {
        private readonly int retentionDays;
        private readonly List<LogNamePattern> patterns = new List<LogNamePattern>();

        public LogRetentionPolicy(int RetentionDays)
        {
            retentionDays = RetentionDays;
        }

        public void AddLogNamePattern(LogNamePattern Pattern) => patterns.Add(Pattern);

        public void AddZipFilePattern(LogZipPattern Pattern) => patterns.Add(Pattern);

        public void Apply(string Folder)
        {
            // Compared with last write times. For example, 7 days deletes files not written in the
            // last 168 hours.
            var limit = DateTime.Now.AddDays(-retentionDays);
            // Listed up front with ToList, so deleting does not disturb the enumeration. A file
            // matching two patterns is listed twice, and File.Delete does not throw for a file
            // that is already gone.
            foreach (var file in patterns.SelectMany(p => Directory.EnumerateFiles(Folder, p.Pattern)).ToList())
                if (File.GetLastWriteTime(file) < limit)
                    File.Delete(file);
        }
    }

    // The native log of the device: on iOS NSLog, which writes to the standard error stream.
    public class NativeLogAdapter : IPrxLog
    {
        public IntPtr LoggerContext { set { } }

        public void WriteError(string module, int threadId, string format, params object[] arguments) => Write("ERROR", module, threadId, format, arguments);

        public void WriteDebug(string module, int threadId, string format, params object[] arguments) => Write("DEBUG", module, threadId, format, arguments);

        public void WriteInfo(string module, int threadId, string format, params object[] arguments) => Write("INFO", module, threadId, format, arguments);

        public void WriteWarning(string module, int threadId, string format, params object[] arguments) => Write("WARN", module, threadId, format, arguments);

        public void WriteException(string module, int threadId, Exception ex) => Write("ERROR", module, threadId, "{0}", new object[] { ex });

        public void Flush() => Console.Error.Flush();

        private static void Write(string level, string module, int threadId, string format, object[] arguments)
        {
            // Only the format goes through string.Format. The prefix is joined afterwards, so
            // braces in a module name do no harm.
            Console.Error.WriteLine($"{level} [{threadId}] {module}: " + string.Format(format, arguments));
        }
    }
}
