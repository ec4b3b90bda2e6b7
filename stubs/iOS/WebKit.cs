// Stand-in for iOS (WebKit): a headless web view that loads http(s) pages through HttpClient and calls its
// navigation delegate in WebKit's order; a custom URL scheme goes to the handler registered on its configuration.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace WebKit
{
	public delegate void WKJavascriptEvaluationResult(NSObject result, NSError error);

	public enum WKNavigationActionPolicy
	{
		Cancel,
		Allow
	}

	public class WKNavigation : NSObject
	{
	}

	public class WKFrameInfo : NSObject
	{
	}

	public class WKNavigationAction : NSObject
	{
		public WKNavigationAction(NSUrlRequest request, WKFrameInfo targetFrame)
		{
			Request = request;
			TargetFrame = targetFrame;
		}

		public NSUrlRequest Request { get; }

		public WKFrameInfo TargetFrame { get; }
	}

	public class WKNavigationDelegate : NSObject
	{
		public virtual void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) => decisionHandler(WKNavigationActionPolicy.Allow);

		public virtual void DidStartProvisionalNavigation(WKWebView webView, WKNavigation navigation) { }

		public virtual void DidReceiveServerRedirectForProvisionalNavigation(WKWebView webView, WKNavigation navigation) { }

		public virtual void DidCommitNavigation(WKWebView webView, WKNavigation navigation) { }

		public virtual void DidFinishNavigation(WKWebView webView, WKNavigation navigation) { }

		public virtual void DidReceiveAuthenticationChallenge(WKWebView webView, NSUrlAuthenticationChallenge challenge, Action<NSUrlSessionAuthChallengeDisposition, NSUrlCredential> completionHandler) =>
			completionHandler(NSUrlSessionAuthChallengeDisposition.PerformDefaultHandling, null);

		public virtual void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error) { }

		public virtual void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error) { }
	}

	public interface IWKUrlSchemeTask : INativeObject
	{
		NSUrlRequest Request { get; }
	}

	public interface IWKUrlSchemeHandler : INativeObject
	{
		void StartUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask);

		void StopUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask);
	}

	public interface IWKHttpCookieStoreObserver : INativeObject
	{
		void CookiesDidChangeInCookieStore(WKHttpCookieStore cookieStore) { }
	}

	public class WKHttpCookieStore : NSObject
	{
		readonly List<IWKHttpCookieStoreObserver> observers = new List<IWKHttpCookieStoreObserver>();
		readonly List<NSHttpCookie> cookies = new List<NSHttpCookie>();

		public void AddObserver(IWKHttpCookieStoreObserver observer) => observers.Add(observer);

		public void GetAllCookies(Action<NSHttpCookie[]> completionHandler) => completionHandler(cookies.ToArray());

		internal void Received(IEnumerable<NSHttpCookie> received)
		{
			// This stub appends cookies, so same-named ones pile up. WebKit replaces a cookie with
			// the same name, domain and path.
			cookies.AddRange(received);
			foreach (var observer in observers)
				observer.CookiesDidChangeInCookieStore(this);
		}
	}

	public class WKWebsiteDataStore : NSObject
	{
		public static WKWebsiteDataStore DefaultDataStore { get; } = new WKWebsiteDataStore();

		public WKHttpCookieStore HttpCookieStore { get; } = new WKHttpCookieStore();
	}

	public class WKWebViewConfiguration : NSObject
	{
		readonly Dictionary<string, IWKUrlSchemeHandler> schemeHandlers = new Dictionary<string, IWKUrlSchemeHandler>();

		public WKWebsiteDataStore WebsiteDataStore { get; set; } = WKWebsiteDataStore.DefaultDataStore;

		public void SetUrlSchemeHandler(IWKUrlSchemeHandler urlSchemeHandler, string urlScheme) => schemeHandlers[urlScheme] = urlSchemeHandler;

		public IWKUrlSchemeHandler GetUrlSchemeHandler(string urlScheme) => schemeHandlers.TryGetValue(urlScheme, out var handler) ? handler : null;
	}

	public class WKWebView : UIView
	{
		sealed class SchemeTask : NSObject, IWKUrlSchemeTask
		{
			public NSUrlRequest Request { get; set; }
		}

		static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

		public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame) { Configuration = configuration; }

		public WKWebView(NativeHandle handle) : base(handle) { Configuration = new WKWebViewConfiguration(); }

		public WKWebViewConfiguration Configuration { get; }

		public WKNavigationDelegate NavigationDelegate { get; set; }

		public bool AllowsLinkPreview { get; set; } = true;

		public NSUrl Url { get; private set; }

		public string Title { get; private set; }

		public bool IsLoading { get; private set; }

		public static string UserAgent => "Mozilla/5.0 (iPad; CPU OS 17_0 like Mac OS X) AppleWebKit/605.1.15 (KHTML, like Gecko) Mobile/15E148";

		// Evaluates the only script this headless view knows: navigator.userAgent. As on iOS, the completion handler
		// runs later, on the main thread.
		public void EvaluateJavaScript(NSString javascript, WKJavascriptEvaluationResult completionHandler)
		{
			MainThread.BeginInvoke(() =>
			{
				if (javascript.ToString().Trim() == "navigator.userAgent")
					completionHandler(new NSString(UserAgent), null);
				else
					completionHandler(null, new NSError(new NSString("WKErrorDomain"), 4, "JavaScript is not available"));
			});
		}

		public WKNavigation LoadRequest(NSUrlRequest request)
		{
			var navigation = new WKNavigation();
			Navigate(request.Url, navigation, new WKFrameInfo());
			return navigation;
		}

		public WKNavigation Reload() => Url == null ? null : LoadRequest(new NSUrlRequest(Url));

		public void StopLoading() => IsLoading = false;

		// A link followed in the page (a tap on it): the navigation delegate decides, then it loads.
		public void FollowLink(NSUrl url, bool newWindow = false) => Navigate(url, new WKNavigation(), newWindow ? null : new WKFrameInfo());

		void Navigate(NSUrl url, WKNavigation navigation, WKFrameInfo target)
		{
			var navigationDelegate = NavigationDelegate ?? new WKNavigationDelegate();
			navigationDelegate.DecidePolicy(this, new WKNavigationAction(new NSUrlRequest(url), target), policy =>
			{
				if (policy == WKNavigationActionPolicy.Allow)
					Load(url, navigation, navigationDelegate, 0, null);
			});
		}

		// Loads in the background, as WebKit does, and answers the delegate on the main thread.
		void Load(NSUrl url, WKNavigation navigation, WKNavigationDelegate navigationDelegate, int failures, NSUrlCredential credential)
		{
			var handler = url.Scheme == null ? null : Configuration.GetUrlSchemeHandler(url.Scheme);
			if (handler != null)
			{
				// In this stub a custom scheme calls no navigation delegate method. WebKit still
				// reports the navigation's start, commit and finish to the delegate.
				handler.StartUrlSchemeTask(this, new SchemeTask { Request = new NSUrlRequest(url) });
				return;
			}
			IsLoading = true;
			Url = url;
			if (failures == 0)
				navigationDelegate.DidStartProvisionalNavigation(this, navigation);
			Task.Run(() => Fetch(url, credential)).ContinueWith(t => MainThread.BeginInvoke(() =>
			{
				if (!IsLoading)
					return;
				if (t.Exception != null)
				{
					IsLoading = false;
					navigationDelegate.DidFailProvisionalNavigation(this, navigation, new NSError(new NSString("NSURLErrorDomain"), (nint)NSUrlError.CannotConnectToHost, t.Exception.GetBaseException().Message));
					return;
				}
				var (response, body) = t.Result;
				if (response?.StatusCode == HttpStatusCode.Unauthorized)
				{
					// When the URL has no port, this stub uses 80 even for https. WebKit uses the
					// scheme's default port.
					var space = new NSUrlProtectionSpace(url.Host, url.Port?.Int32Value ?? 80, url.Scheme, null, "NSURLAuthenticationMethodHTTPBasic");
					navigationDelegate.DidReceiveAuthenticationChallenge(this, new NSUrlAuthenticationChallenge(space, failures), (disposition, given) =>
					{
						if (disposition == NSUrlSessionAuthChallengeDisposition.UseCredential && given != null)
							Load(url, navigation, navigationDelegate, failures + 1, given);
						else
							Show(url, body, navigation, navigationDelegate);
					});
					return;
				}
				if (response != null && (int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location != null)
				{
					Url = new NSUrl(new Uri(new Uri(url.ToString()), response.Headers.Location).AbsoluteUri);
					navigationDelegate.DidReceiveServerRedirectForProvisionalNavigation(this, navigation);
					Load(Url, navigation, navigationDelegate, failures, credential);
					return;
				}
				if (response != null && response.Headers.TryGetValues("Set-Cookie", out var cookies))
					Configuration.WebsiteDataStore.HttpCookieStore.Received(ParseCookies(cookies));
				Show(url, body, navigation, navigationDelegate);
			}));
		}

		static async Task<(HttpResponseMessage, string)> Fetch(NSUrl url, NSUrlCredential credential)
		{
			if (url.Scheme == "file")
				return (null, System.IO.File.ReadAllText(new Uri(url.ToString()).LocalPath));
			var request = new HttpRequestMessage(HttpMethod.Get, url.ToString());
			request.Headers.UserAgent.ParseAdd(UserAgent);
			if (credential != null)
				request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
					Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(credential.User + ":" + credential.Password)));
			var response = await client.SendAsync(request);
			return (response, await response.Content.ReadAsStringAsync());
		}

		void Show(NSUrl url, string body, WKNavigation navigation, WKNavigationDelegate navigationDelegate)
		{
			Url = url;
			var start = body.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
			var end = body.IndexOf("</title>", StringComparison.OrdinalIgnoreCase);
			Title = start >= 0 && end > start ? body.Substring(start + 7, end - start - 7) : null;
			navigationDelegate.DidCommitNavigation(this, navigation);
			IsLoading = false;
			navigationDelegate.DidFinishNavigation(this, navigation);
		}

		static IEnumerable<NSHttpCookie> ParseCookies(IEnumerable<string> headers)
		{
			foreach (var header in headers)
			{
				if (header.Split(';')[0].Contains('='))
					yield return new NSHttpCookie();
			}
		}
	}
}
