using System;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using Proxy.Mono.IOS.Master;
using UIKit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Master4Mobile.Tests
{
	// Drives the app the way its user does, through the stand-in iOS.
	static class App
	{
		static System.Threading.Thread mainThread;
		static Exception mainFailed;

		// Starts the app through its Main, on a thread of its own as on a device: Main sets up logging and
		// UIApplication.Main brings up the delegate, Main.storyboard and the tab bar, then runs the main loop
		// that the app's events go through. Later starts bring the app up afresh on that loop.
		public static UITabBarController Start()
		{
			if (mainThread == null)
			{
				mainThread = new System.Threading.Thread(() =>
				{
					// Main's exception is kept here for Start's assert. If it escaped this
					// background thread, it would end the whole test run.
					try { typeof(Application).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }); }
					catch (Exception e) { mainFailed = e; }
				}) { IsBackground = true };
				mainThread.Start();
				// This holds only once Ui's action runs on the app's own thread, that is, once its
				// main loop takes work. If Main failed, the wait ends at once instead of after 10
				// s.
				Until(() => mainFailed != null || Ui(() => System.Threading.Thread.CurrentThread == mainThread), "the main loop");
			}
			else
				Ui(() => UIApplication.Start());
			Assert.Null(mainFailed);
			return Ui(() => (UITabBarController)UIApplication.SharedApplication.KeyWindow.RootViewController);
		}

		// A session to the stand-in's host or recording, opened as the lists and links open one.
		public static RemoteControlScreen Open(int Port, string Item, string User = "admin", string Password = null, bool Recording = false)
		{
			var session = new RemoteControlSessionInfo("tcp", "127.0.0.1", Port,
				Recording ? RemoteControlSessionInfo.ItemTypeEnum.Recording : RemoteControlSessionInfo.ItemTypeEnum.Host, Item, User, Password, Item, null);
			Ui(() => ((MainTabBarController)UIApplication.SharedApplication.KeyWindow.RootViewController).OpenSessionDirect(session));
			return session.Screen;
		}

		// What the user does, done on the main thread.
		public static void Ui(Action Action) => MainThread.Invoke(Action);

		public static T Ui<T>(Func<T> Function)
		{
			T result = default;
			MainThread.Invoke(() => result = Function());
			return result;
		}

		public static UIViewController Shown => Ui(() => UIApplication.SharedApplication.ShownViewController);

		// Waits (10 s at most) for what the app does on its own threads.
		public static void Until(Func<bool> Condition, string What)
		{
			var end = DateTime.Now.AddSeconds(10);
			while (!Condition())
			{
				Assert.True(DateTime.Now < end, "timed out waiting for " + What);
				System.Threading.Thread.Sleep(20);
			}
		}

		// The alert shown now, and the tap on its button.
		public static UIAlertController Alert(string Containing)
		{
			UIAlertController alert = null;
			// The condition keeps the alert it looked at, so the one returned is the one whose
			// message matched.
			Until(() => (alert = Shown as UIAlertController) != null && alert.Message.Contains(Containing), "an alert saying " + Containing);
			return alert;
		}

		public static void Tap(UIAlertController Alert, string Button) => Ui(() => Alert.Actions.First(a => a.Title == Button).Tap(Alert));

		// The device turned to an orientation: iOS tells the app through its orientation notification.
		public static void TurnDevice(UIDeviceOrientation Orientation) =>
			Ui(() => UIDevice.CurrentDevice.SetValueForKey(NSNumber.FromInt32((int)Orientation), new NSString("orientation")));

		public static T Tab<T>(int Index) where T : UIViewController
		{
			Ui(() => ((UITabBarController)UIApplication.SharedApplication.KeyWindow.RootViewController).SelectedIndex = Index);
			return Assert.IsAssignableFrom<T>(Shown);
		}

		// What a layer drew (its contents), as pixels.
		public static CGBitmapContext Pixels(CGImage Image)
		{
			if (Image == null)
				return null;
			// Each pixel is four premultiplied bytes stored B, G, R, A, and each row is exactly
			// Width × 4 bytes.
			var context = new CGBitmapContext(null, Image.Width, Image.Height, 8, Image.Width * 4, CGColorSpace.CreateDeviceRGB(), CGBitmapFlags.PremultipliedFirst | CGBitmapFlags.ByteOrder32Little);
			context.DrawImage(new CGRect(0, 0, Image.Width, Image.Height), Image);
			return context;
		}

		// ARGB of a pixel.
		public static uint Pixel(CGBitmapContext Context, int X, int Y)
		{
			var pixel = new byte[4];
			// The byte offset of (X, Y): for Width 100, X 2 and Y 3, it is (3 × 100 + 2) × 4 =
			// 1208.
			System.Runtime.InteropServices.Marshal.Copy(Context.Data + (Y * (int)Context.Width + X) * 4, pixel, 0, 4);
			// On a little-endian machine, bytes B, G, R, A read as 0xAARRGGBB. Opaque red is
			// stored 00 00 FF FF and gives 0xFFFF0000.
			return BitConverter.ToUInt32(pixel);
		}

		// Every outlet of the view or controller, and of the views it holds, is set.
		public static void AssertOutletsSet(object Target)
		{
			// Non-public properties count too. Only subviews are walked below, not child
			// controllers.
			foreach (var property in Target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(p => p.GetCustomAttribute<OutletAttribute>() != null))
				Assert.True(property.GetValue(Target) != null, $"{Target.GetType().Name}.{property.Name} is not set");
			var view = Target is UIViewController controller ? controller.View : Target as UIView;
			foreach (var subview in view?.Subviews ?? new UIView[0])
				AssertOutletsSet(subview);
		}
	}
}
