/*
 * Holds the user's web consoles as a list of dictionaries keyed Name, Url and Version. The list is
 * read as JSON from StaticConfig under WebConsoleList on construction and on Refresh. Refresh
 * drops any unsaved edits. Add, Remove and Update only change memory until Save writes the whole
 * list back.
 */
using System;
using Foundation;
using System.Collections.Generic;

namespace Proxy.Mono.IOS.Master
	{
	public class WebConsoleList
		{
		private const string ConfigKey = "WebConsoleList";

		private List<Dictionary<string, string>> webConsoles;

		public WebConsoleList ()
			{
			LoadWebConsoleList ();
			}

		public void Refresh ()
			{
			LoadWebConsoleList ();
			}

		public void Add (string Name, string Url, string Version)
			{
			var WC = new Dictionary<string, string> ();
			WC["Name"] = Name;
			WC["Url"] = Url;
			WC["Version"] = Version;
			webConsoles.Add (WC);
			}

		public void AddByConnectionUrl (NSUrl ConnectionUrl)
			{
			NSUrl webConsoleUrl;
			ParseConnectionUrl (ConnectionUrl, out webConsoleUrl);
			Add (webConsoleUrl.ToString (), webConsoleUrl.ToString (), "1.3.7");
			}

		public void Remove (string Name)
			{
			foreach (var WC in webConsoles)
				{
				// Returning right after the first match removes one entry and stops the foreach
				// from going on over a list it has just changed, which would throw.
				if (WC["Name"] == Name)
					{
					webConsoles.Remove (WC);
					return;
					}
				}
			}

		public void Remove (int Index)
			{
			// An index at or past Count is ignored, but a negative index still throws.
			if (webConsoles.Count > Index)
				webConsoles.RemoveAt (Index);
			}

		public void Update (int Index, string Name, string Url, string Version)
			{
			if (webConsoles.Count > Index)
				{
				var WC = webConsoles[Index];
				WC["Name"] = Name;
				WC["Url"] = Url;
				WC["Version"] = Version;
				}
			}

		public int Count
			{
			get { return webConsoles.Count; }
			}

		public WebConsoleParams this[int Index]
			{
			get
				{
				var WC = webConsoles[Index];
				// Builds a new WebConsoleParams each time, so setting Url on the result does not
				// change the stored list.
				return new WebConsoleParams (WC["Name"]) { Url = WC["Url"], Version = WC["Version"] };
				}
			}

		// Keeps the list in the app's configuration.
		public void Save ()
			{
			StaticConfig.Set (ConfigKey, System.Text.Json.JsonSerializer.Serialize (webConsoles));
			}

		private void LoadWebConsoleList ()
			{
			var stored = StaticConfig.Get (ConfigKey, null);
			// If nothing has been stored yet, the list starts empty instead of null.
			webConsoles = stored == null ? new List<Dictionary<string, string>> () : System.Text.Json.JsonSerializer.Deserialize<List<Dictionary<string, string>>> (stored);
			}

		private void ParseConnectionUrl (NSUrl ConnectionUrl, out NSUrl WebConsoleUrl)
			{
			string UrlString = ConnectionUrl.ToString ();
			UrlString = UrlString.Replace ("cc4i://", "");
			WebConsoleUrl = new NSUrl (UrlString);
			}

		public class WebConsoleParams
			{
			public WebConsoleParams (string name) { Name = name; }
			private string m_Name;
			private string m_Version;
			private string m_Url;
			public string Name { get { return m_Name; } private set { m_Name = value; } }
			public string Url { get { return m_Url; } set { m_Url = value; } }
			public string Version { set { m_Version = value; } }
			}
		}
	}
