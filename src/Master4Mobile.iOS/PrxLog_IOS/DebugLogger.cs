using System;
using System.IO;
using System.Linq;
using Foundation;
using Proxy.Mono.Utility.PrxLog;

namespace PrxLog_IOS
{
	public enum DebugLevel
	{
		Fatal,
		Error,
		Warning,
		Info,
		Debug,
		All
	}

	// The app's debug logging: its level, kept in the user defaults, and its log files.
	public class DebugLogger
	{
		const string DebugLevelConfigKey = "AppPreference_DebugLevel";

		public static DebugLogger Instance { get; } = new DebugLogger();

		public DebugLevel DebugLevel
		{
			// Falls back to Error when nothing is stored or the stored name is unknown.
			get => Enum.TryParse(NSUserDefaults.StandardUserDefaults.StringForKey(DebugLevelConfigKey), out DebugLevel level) ? level : DebugLevel.Error;
			// Stored as the level's name, for example "Warning".
			set => NSUserDefaults.StandardUserDefaults.SetString(value.ToString(), DebugLevelConfigKey);
		}

		// Bytes in the log files.
		public long LogsSize => Directory.EnumerateFiles(LogConstants.LOG_PATH).Sum(f => new FileInfo(f).Length);
	}

	public static class ByteSizeExtensions
	{
		static readonly string[] units = { "B", "KB", "MB", "GB" };

		// A size in bytes as a number of the largest unit that fits, with the given decimals.
		public static string ByteSizeString(this long Bytes, int Decimals)
		{
			double size = Bytes;
			int unit = 0;
			// Stops at GB, so larger sizes show as many GB. For example, 1536 bytes with 1 decimal
			// gives "1.5 KB".
			while (size >= 1024 && unit < units.Length - 1)
			{
				size /= 1024;
				unit++;
			}
			return Math.Round(size, Decimals).ToString("0." + new string('#', Decimals)) + " " + units[unit];
		}
	}
}
