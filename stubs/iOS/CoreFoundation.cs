// Stand-in for iOS (CoreFoundation): the main run loop, which runs what is posted to the main thread, each
// followed by the display pass of the key window.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace CoreFoundation
{
	public class CFRunLoop
	{
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		Thread thread;
		volatile bool stopped;

		public static CFRunLoop Main { get; } = new CFRunLoop();

		internal bool IsCurrent => thread == Thread.CurrentThread;

		internal bool IsRunning => thread != null && !stopped;

		internal void Post(Action action) => queue.Add(action);

		// Runs what is posted, on this thread, until Stop.
		public void Run()
		{
			thread = Thread.CurrentThread;
			stopped = false;
			while (!stopped)
				RunOnce(50);
		}

		// Runs what is posted until the time given (NSRunLoop.RunUntil, called on this loop's thread).
		internal void RunUntil(DateTime end)
		{
			while (DateTime.Now < end)
				RunOnce(Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds));
		}

		void RunOnce(int timeout)
		{
			if (queue.TryTake(out var action, timeout))
			{
				action();
				UIKit.UIApplication.SharedApplication.KeyWindow?.DisplayIfNeeded();
			}
		}

		/// <summary>
		/// Run may keep waiting up to 50 ms; iOS stops at once.
		/// </summary>
		public void Stop() => stopped = true;
	}
}
