using System.IO;
using Proxy.Mono.IOS.Master;

namespace Proxy.Mono.ClientSDK.PrxRC
{
	// Sends the user's input to the host of a session.
	public partial class OutboundManager
	{
		// The session's connection to the host.
		internal Stream Stream { get; set; }

		public void SendPointerPress(SSP2007Protocol.POINT Position, PointerPopupView.MouseButtons Button, PointerPopupView.MouseButtons ButtonsHeld)
		{
		}

		public void SendPointerRelease(SSP2007Protocol.POINT Position, PointerPopupView.MouseButtons Button, PointerPopupView.MouseButtons ButtonsHeld)
		{
		}

		public void SendPointerDrag(SSP2007Protocol.POINT Position, PointerPopupView.MouseButtons Button, PointerPopupView.MouseButtons ButtonsHeld)
		{
		}

		public void SendPointerMove(SSP2007Protocol.POINT Position)
		{
		}

		public void SendModifierKeys(byte ModifierKeys)
		{
		}
	}
}
