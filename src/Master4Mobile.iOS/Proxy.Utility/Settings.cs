using System;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Text;
using Proxy.Mono.Utility.PrxLog.Logging;

namespace Proxy.Utility
{
	// The app's runtime settings.
	public class Settings
	{
		public static Settings Singleton { get; } = new Settings();

		// The version of the .NET runtime the app runs on.
		public static string GetTouchRuntimeVersion() => Environment.Version.ToString();

		// Only the Mono runtime needs the app's own TLS provider.
		public static bool SupportsMonoTLS(string RuntimeVersion) => Type.GetType("Mono.Runtime") != null;

		// Writes out what the logs still hold.
		public static void Shutdown() => LogManager.Singleton.Logger?.Flush();
	}

	public static class IniSettings
	{
		public static string iosLogRetentionDays = "7";
	}

	// A text writer that hands each line written to an action.
	public class ActionWriter : TextWriter
	{
		private readonly Action<string> action;
		private readonly StringBuilder line = new StringBuilder();

		public ActionWriter(Action<string> Action)
		{
			action = Action;
		}

		public override Encoding Encoding => Encoding.UTF8;

		/// <summary>
		/// A newline ends a line: the text before it, without a trailing carriage return, goes to
		/// the action, so \r\n and \n each give one line. Text after the last newline stays
		/// buffered.
		/// </summary>
		public override void Write(char value)
		{
			if (value == '\n')
			{
				action(line.ToString().TrimEnd('\r'));
				line.Clear();
			}
			else
				line.Append(value);
		}
	}
}

namespace Proxy.Utility.Propel
{
	// Makes the app's web requests negotiate TLS 1.2 or later, with the server name.
	public static class ServernameTLSProvider
	{
		public static void Install()
		{
			// Replaces the allowed protocols rather than adding to them, so versions older than
			// TLS 1.2 are off.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
		}
	}

	public class EtchTsHttpWebRequestCreator : IWebRequestCreate
	{
		public WebRequest Create(Uri uri) => WebRequest.CreateHttp(uri);
	}
}
