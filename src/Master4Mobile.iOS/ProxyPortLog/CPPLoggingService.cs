using System;
using System.Collections.Generic;
using Proxy.Mono.Utility.PrxLog;

namespace ProxyPortLog.Logging
{
	// The logging service: writes the log lines to the day's log file in the log folder.
	public class CPPLoggingService : IPrxLog
	{
		static CPPLoggingService instance;

		/// <summary>
		/// The prefix ends in _M4M, so the dated file names match the patterns in MobileConstants.
		/// </summary>
		private readonly MobileLog file = new MobileLog(LogConstants.LOG_PATH, "Master4Mobile" + MobileConstants.LOG_EXTENSION);

		/// <summary>
		/// Created on first use.
		/// </summary>
		public static CPPLoggingService Instance() => instance ??= new CPPLoggingService();

		public IntPtr LoggerContext { set { } }

		public void WriteError(string module, int threadId, string format, params object[] arguments) => Add(LogLevel.Error, module, threadId, format, arguments);

		public void WriteDebug(string module, int threadId, string format, params object[] arguments) => Add(LogLevel.Debug, module, threadId, format, arguments);

		public void WriteInfo(string module, int threadId, string format, params object[] arguments) => Add(LogLevel.Info, module, threadId, format, arguments);

		public void WriteWarning(string module, int threadId, string format, params object[] arguments) => Add(LogLevel.Warning, module, threadId, format, arguments);

		public void WriteException(string module, int threadId, Exception ex) => Add(LogLevel.Error, module, threadId, "{0}", new object[] { ex });

		private void Add(LogLevel level, string module, int threadId, string format, object[] arguments)
		{
			// The constants are named in the format as in the text that the arguments bring.
			string Named(string text)
			{
				// Without a constant list, the text passes through unchanged.
				foreach (var constant in Legacy.NotificationMessage.ConstantList ?? new Dictionary<string, string>())
					text = text.Replace("{" + constant.Key + "}", constant.Value);
				return text;
			}
			// Constants are replaced in the format first, so a {Name} placeholder never reaches
			// string.Format as a bad format item. The result is then replaced again for constants
			// the arguments brought in. For example, with AppName mapped to Master4Mobile,
			// "{AppName} {0}" with argument x gives "Master4Mobile x".
			var text = Named(string.Format(Named(format), arguments));
			// The module field carries the thread too, for example "[5] Net".
			file.AddLogMessage(level, $"[{threadId}] {module}", text);
		}

		public void Flush() => file.FlushLogMessages();
	}

	public static class LoggingConstants
	{
		// The values that log lines name in braces.
		public static Dictionary<string, string> GetLogLineConstants() => new Dictionary<string, string>
		{
			["AppName"] = "Master4Mobile",
			["ProcessId"] = Environment.ProcessId.ToString(),
			["Runtime"] = Environment.Version.ToString()
		};
	}
}

namespace ProxyPortLog.Legacy
{
	public static class NotificationMessage
	{
		public static Dictionary<string, string> ConstantList { get; set; }
	}
}

namespace ProxyPortLog
{
	public static class MobileConstants
	{
		public const string LOG_EXTENSION = "_M4M";

		public static readonly LogNamePattern PRIMARY_LOG_PATTERN = new LogNamePattern("Master4Mobile" + LOG_EXTENSION + "-*.log");

		/// <summary>
		/// Also matches every primary log name, because * can stand for Master4Mobile.
		/// </summary>
		public static readonly LogNamePattern EXTENSION_LOG_PATTERN = new LogNamePattern("*" + LOG_EXTENSION + "-*.log");

		public static readonly LogZipPattern ZIP_LOG_PATTERN = new LogZipPattern("*" + LOG_EXTENSION + "-*.log.zip");
	}
}
