using Proxy.Mono.Utility.PrxLog;

namespace Proxy.Mono.ClientSDK.PrxRC
{
	// The engine's logging facade: hands its entries to the program's one logger.
	public static class PrxLogger
	{
		/// <summary>
		/// Cast straight to LogLevel, so this order must match LogLevel's values.
		/// </summary>
		public enum eMessageType
		{
			Error,
			Warning,
			Info,
			Debug
		}

		public static void AddEntry(string Module, eMessageType MessageType, string Message)
		{
			Utility.PrxLog.Logging.LogManager.Singleton.Write((LogLevel)MessageType, Module, Message);
		}
	}
}
