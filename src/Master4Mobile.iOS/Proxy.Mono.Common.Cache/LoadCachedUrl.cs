using System.Collections.Generic;
using Proxy.Mono.IOS.WebViewControl;

namespace Proxy.Mono.Common.Cache
{
	// A page loaded in a web view: its URL, the user agent that asked for it and whether it may be kept.
	public class LoadCachedUrl
	{
		public LoadCachedUrl(string Url, string UserAgent, bool forceNoCaching)
		{
			this.Url = Url;
			this.UserAgent = UserAgent;
			ForceNoCaching = forceNoCaching;
		}

		public string Url { get; }

		public string UserAgent { get; }

		public bool ForceNoCaching { get; }

		/// <summary>
		/// The same URL under another user agent gets its own entry.
		/// </summary>
		public string Key => Url + "|" + UserAgent;
	}

	// Keeps the web view controllers of the pages loaded, so that a page opened again shows at once.
	public class LoadCachedUrlController
	{
		private readonly Dictionary<string, ProxyWebViewController> cache = new Dictionary<string, ProxyWebViewController>();

		public static LoadCachedUrlController Instance { get; } = new LoadCachedUrlController();

		public ProxyWebViewController GetCachedUrl(LoadCachedUrl CachedUrl)
		{
			return cache.TryGetValue(CachedUrl.Key, out var controller) ? controller : null;
		}

		/// <summary>
		/// A page marked ForceNoCaching is never stored and does not replace an entry already kept
		/// under its key.
		/// </summary>
		public void SetCachedUrl(LoadCachedUrl CachedUrl, ProxyWebViewController Controller)
		{
			if (!CachedUrl.ForceNoCaching)
				cache[CachedUrl.Key] = Controller;
		}

		/// <summary>
		/// Removing a key that is not there does nothing.
		/// </summary>
		public void ClearCachedUrl(LoadCachedUrl CachedUrl)
		{
			cache.Remove(CachedUrl.Key);
		}
	}
}
