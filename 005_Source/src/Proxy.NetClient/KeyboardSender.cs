using System;

namespace Proxy.NetClient
{
	// Sends the keys of the on-screen keyboard to the host: presses, releases and held modifiers.
	public partial class KeyboardSender
	{
		[Flags]
		public enum ModifierValues : byte
		{
			None = 0,
			LeftCtrl = 1,
			LeftShift = 2,
			LeftAlt = 4,
			LeftWindows = 8
		}

		public bool ShouldAutorotate { get; set; }

		public bool MayRepeat { get; set; }

		public void PressDown(ushort KeyCode, KeyMapper Mapper, bool isPersistent = false)
		{
		}

		public void PressUp(ushort KeyCode, KeyMapper Mapper)
		{
		}
	}

	// Maps the keys of the device to the host's key codes.
	public partial class KeyMapper
	{
	}
}

namespace Proxy.NetClient
{
	// A key of an on-screen keyboard: the key code it sends, its flags (0x10: sticky toggle, 0x20: one of a
	// toggle group) and its toggle group.
	public class KeyDefinition
	{
		public int KeyCode { get; set; }

		public int Flags { get; set; }

		public int ToggleGroup { get; set; }
	}
}
