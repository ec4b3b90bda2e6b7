namespace Proxy.Mono.IOS.Master;

// How a key of the on-screen keyboard looks and sounds.
public class KeyStyle
{
	/// <summary>
	/// The sound played when a key of this style is pressed.
	/// </summary>
	public string ClickSound { get; set; }
}
