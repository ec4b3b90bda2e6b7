using Proxy.Mono.Utility.PrxLog;
using Proxy.Mono.Utility.PrxLog.Logging;

namespace ProxyPortConfig
{
	// Which logging the app's log messages go to.
	public class LogSettingManager
	{
		static readonly LogSettingManager instance = new LogSettingManager();

		public static LogSettingManager Instance() => instance;

		/// <summary>
		/// Reads and replaces the sink of LogManager.Singleton, so setting it changes the sink for
		/// every facade.
		/// </summary>
		public IPrxLog Logging
		{
			get => LogManager.Singleton.Logger;
			set => LogManager.Singleton.Logger = value;
		}
	}
}
