/*
 * Gives this namespace the log directory name plus the log name and zip patterns, taken straight
 * from ProxyPortLog.MobileConstants; SetupDiagnostics hands the patterns to the log retention
 * policy.
 */
using Proxy.Mono.Utility.PrxLog;
using ProxyPortLog.Logging;

namespace Proxy.Mono.IOS.Master
	{
	public class MobileConstants
		{
		public const string LOG_DIR_NAME = "ProxyDiagnosticLogs";

		public static readonly LogNamePattern PRIMARY_LOG_PATTERN = ProxyPortLog.MobileConstants.PRIMARY_LOG_PATTERN;

		public static readonly LogNamePattern EXTENSION_LOG_PATTERN = ProxyPortLog.MobileConstants.EXTENSION_LOG_PATTERN;

		public static readonly LogZipPattern ZIP_LOG_PATTERN = ProxyPortLog.MobileConstants.ZIP_LOG_PATTERN;
		}
	}
