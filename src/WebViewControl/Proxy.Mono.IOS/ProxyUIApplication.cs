using System;
using Proxy.Mono.IOS.WebViewControl;
using UIKit;

namespace Proxy.Mono.IOS
{
	// The app-wide objects that the libraries reach: the handler the app registers for the web view's notifications.
	public class ProxyUIApplication
	{
		static readonly ProxyUIApplication shared = new ProxyUIApplication();

		/// <summary>
		/// The shared instance is exactly a ProxyUIApplication, so asking for any subclass as T
		/// gives null.
		/// </summary>
		public static T SharedInstanceAs<T>() where T : ProxyUIApplication => shared as T;

		public IWebViewSensitiveInformationHandler NotificationHandler { get; set; }
	}

	// A dialog in the platform's style: a title, a header and a message, a closing button and two choices.
	public class PlatformStyleDialog
	{
		public PlatformStyleDialog(UIViewController Parent, string Title, string Header, string Message, string Kind, string CloseTitle,
			string FirstTitle, Action<string> FirstAction, string SecondTitle, Action<string> SecondAction)
		{
			// Kind "Confirm" gives an alert; any other value gives an action sheet.
			var alert = UIAlertController.Create(Title, Header + "\n" + Message,
				Kind == "Confirm" ? UIAlertControllerStyle.Alert : UIAlertControllerStyle.ActionSheet);
			// The close button has no action; it only dismisses.
			alert.AddAction(UIAlertAction.Create(CloseTitle, UIAlertActionStyle.Cancel, null));
			// Each choice's action is passed its own button title.
			alert.AddAction(UIAlertAction.Create(FirstTitle, UIAlertActionStyle.Default, _ => FirstAction(FirstTitle)));
			alert.AddAction(UIAlertAction.Create(SecondTitle, UIAlertActionStyle.Default, _ => SecondAction(SecondTitle)));
			Parent.PresentViewController(alert, true, null);
		}
	}
}
