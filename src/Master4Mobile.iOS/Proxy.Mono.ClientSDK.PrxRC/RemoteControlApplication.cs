using System;
using Proxy.Mono.Transport.PrxNetClient;

namespace Proxy.Mono.ClientSDK.PrxRC
{
	// A remote-control session with a Proxy host, through its gateway: raises what the host tells and
	// draws its screen on the display it is given.
	public partial class RemoteControlApplication
	{
		public class ConnectedEventArgs : EventArgs
		{
			public string HostName { get; set; }
		}

		public class ErrorEventArgs : EventArgs
		{
			public int ErrorCode { get; set; }
			public string Message { get; set; }
		}

		public class ConnectionProgressEventArgs : EventArgs
		{
			public string Message { get; set; }
		}

		/// <summary>
		/// ByHost is false and Reason is empty when this side called Disconnect.
		/// </summary>
		public class DisconnectedEventArgs : EventArgs
		{
			public bool ByHost { get; set; }
			public string Reason { get; set; }
		}

		public class HostMessageEventArgs : EventArgs
		{
			public string Caption { get; set; }
			public string Message { get; set; }
			public bool AllowOk { get; set; }
			public bool AllowDisconnect { get; set; }
		}

		public class PlaybackProgressEventArgs : EventArgs
		{
			public double Position { get; set; }
			public double Length { get; set; }
		}

		public class PlaybackStateChangeEventArgs : EventArgs
		{
			public PlaybackStateEnum State { get; set; }
		}

		public class TrialLicenseInformationEventArgs : EventArgs
		{
			/// <summary>
			/// Built from the host's 64-bit value, read as DateTime ticks of 100 nanoseconds.
			/// </summary>
			public DateTime ExpirationDate { get; set; }
			public ProductTypeEnum ProductType { get; set; }
		}

		public class HostServiceFeaturesChangedEventArgs : EventArgs
		{
			public uint Features { get; set; }
		}

		public class SuppressHostConsoleInputChangedEventArgs : EventArgs
		{
			public bool Suppressed { get; set; }
		}

		public class BlankHostScreenChangedEventArgs : EventArgs
		{
			public bool Blanked { get; set; }
		}

		public class ManagedVisualEffectsChangedEventArgs : EventArgs
		{
			public bool Managed { get; set; }
		}

		public class HostVersionAvailableEventArgs : EventArgs
		{
			public string Version { get; set; }
		}

		/// <summary>
		/// Raised on the session's background thread, except when SendCredentials raises
		/// ConnectFailed on its caller's thread. UI handlers must move their work to the main
		/// thread.
		/// </summary>
		public event EventHandler<ConnectionProgressEventArgs> ConnectProgress;
		public event EventHandler<ConnectedEventArgs> ConnectSucceeded;
		public event EventHandler<ErrorEventArgs> ConnectFailed;
		public event EventHandler<ErrorEventArgs> GeneralFailureError;
		public event EventHandler<ErrorEventArgs> NonFatalError;
		public event EventHandler<DisconnectedEventArgs> Disconnected;
		public event EventHandler InputControlChanged;
		public event EventHandler<HostMessageEventArgs> HostMessage;
		public event EventHandler<PlaybackProgressEventArgs> PlaybackProgress;
		public event EventHandler<PlaybackStateChangeEventArgs> PlaybackStateChanged;
		public event EventHandler SeekComplete;
		public event EventHandler<TrialLicenseInformationEventArgs> TrialLicenseInformation;
		public event EventHandler<HostServiceFeaturesChangedEventArgs> HostServiceFeaturesChanged;
		public event EventHandler<SuppressHostConsoleInputChangedEventArgs> SuppressHostConsoleInputChanged;
		public event EventHandler<BlankHostScreenChangedEventArgs> BlankHostScreenChanged;
		public event EventHandler<ManagedVisualEffectsChangedEventArgs> ManagedVisualEffectsChanged;
		public event EventHandler<HostVersionAvailableEventArgs> HostVersionAvailable;
	}
}
