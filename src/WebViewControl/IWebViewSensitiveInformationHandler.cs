namespace Proxy.Mono.IOS.WebViewControl;

/// <summary>
/// What the web view asks of the app: the credentials for a host, besides the title notifications.
/// </summary>
public interface IWebViewSensitiveInformationHandler : IWebViewTitleNotification
{
	/// <summary>
	/// If either Username or Password is left null, the web view reports the credentials as
	/// missing.
	/// </summary>
	void GetWebViewHandlerCredential(string Host, ref string Username, ref string Password);
}

/// <summary>
/// The choices of the web view's About dialog, handed to the app.
/// </summary>
public interface IWebViewTitleNotification
{
	void WebView_HandleSettingsCall(object Sender);

	void WebView_HandleGetHelp();
}
