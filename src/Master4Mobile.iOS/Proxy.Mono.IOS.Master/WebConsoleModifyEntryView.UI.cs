namespace Proxy.Mono.IOS.Master
{
	public partial class WebConsoleModifyEntryView
	{
		// Lets the user edit the entry (or not, while it is validated) and save it.
		void EnableUI(bool EnableEntries, bool EnableSave)
		{
			NameEntry.Enabled = EnableEntries;
			AddressEntry.Enabled = EnableEntries;
			PortEntry.Enabled = EnableEntries;
			ProtocolEntry.Enabled = EnableEntries;
			SaveButton.Enabled = EnableSave;
			// Stop is enabled exactly when Save is not.
			StopButton.Enabled = !EnableSave;
		}
	}
}
