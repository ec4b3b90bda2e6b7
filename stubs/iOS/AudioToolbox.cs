// Stand-in for iOS (AudioToolbox): system sounds, played on a device with no speaker (silent).
using System.IO;
using Foundation;

namespace AudioToolbox
{
	public class SystemSound : NSObject
	{
		SystemSound(string path) { Path = path; }

		public string Path { get; }

		public static SystemSound FromFile(string filename) => File.Exists(filename) ? new SystemSound(filename) : null;

		public void PlaySystemSound() { }
	}
}
