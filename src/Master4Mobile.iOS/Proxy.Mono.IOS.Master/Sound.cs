using AudioToolbox;
using Foundation;

namespace Proxy.Mono.IOS.Master;

// A sound of the app bundle, played through the system sound service.
public class Sound
{
	private readonly SystemSound systemSound;

	private Sound(SystemSound SystemSound)
	{
		systemSound = SystemSound;
	}

	public static Sound Load(string Name)
	{
		// When the bundle has no such resource, the name itself is used as the path.
		return new Sound(SystemSound.FromFile(NSBundle.MainBundle.PathForResource(Name, null) ?? Name));
	}

	public void Play()
	{
		systemSound?.PlaySystemSound();
	}
}
