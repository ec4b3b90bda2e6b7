using Proxy.Mono.Utility.PrxLog;
using Proxy.Mono.Utility.PrxLog.Logging;

// The logging facades that the files call under their own names: each hands its messages to the program's one logger.
namespace Proxy.Mono.LogServices.Tizen
{
	public static class Log
	{
		/// <summary>
		/// Tizen debug messages go in at Debug level, with their tag as the module.
		/// </summary>
		public static void Debug(string Tag, string Message) => LogManager.Singleton.Write(LogLevel.Debug, Tag, Message);
	}
}

namespace Proxy.Diagnostics
{
	public static class AppOutput
	{
		/// <summary>
		/// Written at Info level under the module App.
		/// </summary>
		public static void WriteLine(string Message) => LogManager.Singleton.Write(LogLevel.Info, "App", Message);
	}
}

namespace Proxy.Mono.Common.Util
{
	public class LogFacade
	{
		public static LogFacade Instance { get; } = new LogFacade();

		/// <summary>
		/// Trace messages go in at Debug level, since LogLevel has no finer level.
		/// </summary>
		public void LogTrace(string Message) => LogManager.Singleton.Write(LogLevel.Debug, "Trace", Message);
	}
}
