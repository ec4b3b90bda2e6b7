using System.Threading;
using UIKit;

namespace Proxy.Mono.IOS.CommonControls
{
	// Brings the responses of background (async) work back to the UI thread.
	public static class Courier
	{
		class MainThreadContext : SynchronizationContext
		{
			/// <summary>
			/// Post queues the callback and returns; Send waits until the main thread has run it.
			/// </summary>
			public override void Post(SendOrPostCallback d, object state) => UIApplication.SharedApplication.BeginInvokeOnMainThread(() => d(state));

			public override void Send(SendOrPostCallback d, object state) => UIApplication.SharedApplication.InvokeOnMainThread(() => d(state));
		}

		/// <summary>
		/// Sets the context for the calling thread only, so call this on the main thread at
		/// startup.
		/// </summary>
		public static void Initialize()
		{
			SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
		}
	}
}
