using System;
using System.Collections.Generic;
using Proxy.Mono.ClientSDK.PrxRC;

namespace Proxy.NetClient
{
	// Sends the keys of the on-screen keyboard to the host: strokes, keys held down, and modifiers that
	// stick to the next key.
	public partial class KeyboardSender
	{
		/// <summary>
		/// Bit values, so modifiers combine. For example, LeftCtrl | LeftShift is 3.
		/// </summary>
		[Flags]
		public enum ModifierValues : byte
		{
			None = 0,
			LeftCtrl = 1,
			LeftShift = 2,
			LeftAlt = 4,
			LeftWindows = 8
		}

		// Windows key codes of the modifier keys: Shift, Ctrl, Alt, left Windows
		static readonly HashSet<ushort> modifiers = new HashSet<ushort> { 0x10, 0x11, 0x12, 0x5B };

		private readonly OutboundManager outboundManager;
		private readonly HashSet<ushort> held = new HashSet<ushort>();
		private readonly List<ushort> sticky = new List<ushort>();

		public KeyboardSender(OutboundManager OutboundManager)
		{
			outboundManager = OutboundManager;
		}

		public bool ShouldAutorotate { get; set; }

		public bool MayRepeat { get; set; }

		// A persistent press is a whole stroke (a modifier that may not repeat sticks to the next stroke instead);
		// any other press holds the key down until PressUp.
		public void PressDown(ushort KeyCode, KeyMapper Mapper, bool isPersistent = false)
		{
			if (!isPersistent)
			{
				// A real press of a key cancels that key's pending sticky state, so it is not sent
				// again with the next stroke.
				sticky.Remove(KeyCode);
				// The key is sent down only once while held. A repeated PressDown without a
				// PressUp sends nothing.
				if (held.Add(KeyCode))
					outboundManager.SendKey(KeyCode, true);
				return;
			}
			// The modifier is queued once for the next stroke instead of being sent now.
			if (!MayRepeat && modifiers.Contains(KeyCode))
			{
				if (!sticky.Contains(KeyCode))
					sticky.Add(KeyCode);
				return;
			}
			// Sticky modifiers go down before the key and up after it, then are cleared. For
			// example, Shift then A sends Shift down, A down, A up, Shift up.
			foreach (var modifier in sticky)
				outboundManager.SendKey(modifier, true);
			outboundManager.SendKey(KeyCode, true);
			outboundManager.SendKey(KeyCode, false);
			foreach (var modifier in sticky)
				outboundManager.SendKey(modifier, false);
			sticky.Clear();
		}

		public void PressUp(ushort KeyCode, KeyMapper Mapper)
		{
			// Only keys that PressDown holds are released. Persistent strokes were already
			// released when they were sent.
			if (held.Remove(KeyCode))
				outboundManager.SendKey(KeyCode, false);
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
