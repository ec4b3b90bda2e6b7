using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Master4Mobile.Tests
{
	// Each test run gets a new device: an empty home folder for the app's preferences, credentials and logs.
	static class Device
	{
		/// <summary>
		/// Runs once as the test assembly loads, before any test reads or writes the app's storage.
		/// </summary>
		[ModuleInitializer]
		internal static void Reset()
		{
			var home = Path.Combine(Path.GetTempPath(), "m4m-device-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("HOME", home);
			Environment.SetEnvironmentVariable("IOS_STANDIN_HOME", home);
		}
	}
}
