using System.Collections.Generic;
using Foundation;
using Security;

namespace Proxy.Mono.IOS.Master
	{
	public partial class CredentialManager
		{
		// This class is used to properly handle stored credentials in the iOS keychain.
		// Proper in this case means that we do not overwrite existing credentials with
		// the first stored credentials, and that we do not allow them to be retrieved
		// by other apps.

		private const string GATEWAY_REALM = "Gateway";
		private const string GATEWAY_AUTH_METHOD = "Plain";

		// The gateway caches all authentications until the next restart, so the app has to as well to
		// avoid being prompted for credentials that it supposedly has cached.
		public void ClearGatewayCredentialCache ()
			{
			ClearCredentialCacheForRealm (GATEWAY_REALM);
			}

		// The WC caches credentials, but there's nothing in the response that indicates that the cached
		// credentials are incorrect, so we'll just delete them after launching the WC to avoid ever seeing
		// the credential dialog. The call to CFHTTPMessageAddAuthentication supplies cached credentials,
		// and our callback supplies cached creds if the call failed and we haven't already supplied
		// cache creds (or tried to launch with them).
		public void ClearWebConsoleCredentialCache ()
			{
			// Passes Invert, unlike StoreSessionPassword, which clears Settings.DefaultRealm
			// without it; the web console cache is selected relative to that realm.
			ClearCredentialCacheForRealm (Settings.DefaultRealm, Invert:true);
			}

		// This loads at most one set of credentials saved by Settings.cs but associated
		// with the WebConsoleRealm realm.
		public void LoadSessionPassword (RemoteControlSessionInfo SessionInfo)
			{
			// If either field is already set, nothing is loaded and both values are kept as they
			// are.
			if (SessionInfo.GatewayUsername != null || SessionInfo.GatewayPassword != null)
				{
				// This case probably has never been able to occur, but we'll leave the code here anyway
				// in case something changes to result in LoadSessionPassword being called after setting
				// the credentials some other way.
				}
			else
				{
				var cc = new NSUrlCredentialStorage ();
				var dict = cc.GetCredentials (Settings.DefaultProtectionSpace);
				// A null or empty result leaves both session fields null.
				if (dict != null && dict.Count > 0)
					{
					// Only the first entry is used; with several stored credentials, dictionary
					// order decides which one is loaded.
					var c = (NSUrlCredential)(dict.Values[0]);
					SessionInfo.GatewayUsername = c.User;
					SessionInfo.GatewayPassword = c.Password;
					}
				}
			}

		public void StoreSessionPassword (RemoteControlSessionInfo SessionInfo)
			{
			// Save the credentials
			var cs = new NSUrlCredentialStorage ();
			// Synchronizable persistence lets the keychain sync this credential across the user's
			// devices.
			var c = new NSUrlCredential (SessionInfo.GatewayUsername, SessionInfo.GatewayPassword,
				NSUrlCredentialPersistence.Synchronizable);
			// First remove any existing creds in this realm
			ClearCredentialCacheForRealm (Settings.DefaultRealm);
			// Clearing must come before SetCredential; done afterwards, it could remove the
			// credential just written.
			cs.SetCredential (c, Settings.DefaultProtectionSpace);
			}

		public int WebConsoleCredentialCount
			{
			get
				{
				return GetCredentialCacheCountForRealm (Settings.DefaultRealm, Invert: true);
				}
			}

		public int GatewayCredentialCount
			{
			get
				{
				return GetCredentialCacheCountForRealm (GATEWAY_REALM);
				}
			}

		private void ClearCredentialCacheForRealm (string Realm, bool Invert = false)
			{
			var cred = GetCredCacheForRealmExceptCommonConsole (Realm, Invert);
			// The helper returns credentials, storage and protection space in that order; these
			// casts depend on it.
			List<Foundation.NSUrlCredential> Creds = (List<Foundation.NSUrlCredential>)cred[0];
			var cc = (NSUrlCredentialStorage)cred[1];
			var cs = (NSUrlProtectionSpace)cred[2];
			foreach (var v in Creds)
				{
				cc.RemoveCredential (v, cs);
				}
			// Only the protection space is disposed here; the storage instance is left to the
			// garbage collector.
			cs.Dispose ();
			}
		}
	}
