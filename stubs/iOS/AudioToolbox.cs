// Stand-in for iOS (AudioToolbox): system sounds, played on a device with no speaker (silent).
using System.IO;
using Foundation;

namespace AudioToolbox
{
	public class SystemSound : NSObject
	{
		public static SystemSound FromFile(string filename) => File.Exists(filename) ? new SystemSound() : null;

		public void PlaySystemSound() { }
	}
}
