using Foundation;
using Security;
using System;

namespace Proxy.Mono.IOS.Master
	{
	public partial class WebConsoleValidator
		{
		/// <summary>
		/// This class is used to validate a web console url's existence.
		/// </summary>


		public event ValidationCompleteHandler ValidationComplete;

		private NSUrl webConsoleUrl;
		private ConnectionDelegate connectionDelegate;
		private NSUrlConnection connection;

		public WebConsoleValidator (string WebConsoleUrlString) { webConsoleUrl = new NSUrl (WebConsoleUrlString); }

		public void Validate ()
			{
			var cgi = ConnectionUtils.CreateRequest (webConsoleUrl);
			connectionDelegate = new ConnectionDelegate ();
			connectionDelegate.SuccessfulCompletion += ConnectionDelegateSuccessfulCompletion;
			connectionDelegate.CompletedWithError += ConnectionDelegateCompletedWithError;
			// The connection is kept so Cancel can reach it; Cancel needs Validate to have run
			// first.
			connection = NSUrlConnection.FromRequest (cgi.Request, connectionDelegate);
			}

		private void ConnectionDelegateSuccessfulCompletion (object sender, EventArgs e)
			{
			var WCV = (ConnectionDelegate)sender;
			NotifyValidationComplete (ValidationStatus.Valid, WCV.WCVersion, null);
			}

		// This can be called if the authentication challenge handler has no choice but to cancel the
		// connection, and we're using that as a mechanism to determine if the WC got its authentication
		// settings configured correctly (since if it had, we wouldn't prompt for the username or password
		// at all). In this scenario, e may be empty, so we form the error message ourselves.
		private void ConnectionDelegateCompletedWithError (object sender, string e)
			{
			var WCV = (ConnectionDelegate)sender;
			var Error = string.IsNullOrEmpty (e) ? "Unknown Backs Error." : e;
			NotifyValidationComplete (ValidationStatus.Error, WCV.WCVersion, Error);
			}

		private void NotifyValidationComplete (ValidationStatus Status, string WCVersion, string Error)
			{
			// With no subscriber, the result is dropped.
			if (ValidationComplete != null)
				{
				var result = new ValidationResult (Status, WCVersion, Error);
				ValidationComplete (result);
				}
			}

		public void Cancel ()
			{
			connection.Cancel ();
			}

		public class ValidationResult
			{
			public ValidationResult (ValidationStatus status, string wcVersion, string error) { Status = status; WCVersion = wcVersion; Error = error; }

			private ValidationStatus m_Status;
			private string m_WCVersion;
			private string m_Error;
			public ValidationStatus Status { get { return m_Status; } private set { m_Status = value; } }
			public string WCVersion { get { return m_WCVersion; } private set { m_WCVersion = value; } }
			public string Error { get { return m_Error; } private set { m_Error = value; } }
			}

		public enum ValidationStatus
			{
			Valid,
			NotValid,
			Error,
			Cancelled
			};

		public delegate void ValidationCompleteHandler (ValidationResult Result);

		#region class ConnectionDelegate

		/// <summary>
		/// This class is used by WebConsoleValidator when opening a connection.
		/// </summary>

		internal partial class ConnectionDelegate : NSUrlConnectionDataDelegate
			{
			public event EventHandler SuccessfulCompletion;
			public event EventHandler<string> CompletedWithError;

			public bool IsValid { get; private set; }
			public string WCVersion { get; private set; }

			/// <summary>
			/// Stays false until a 200 response with the expected product header arrives.
			/// </summary>
			public ConnectionDelegate () { IsValid = false; }

			public override void ReceivedData (NSUrlConnection connection, NSData data)
				{
				var Status = TryGetHttpStatus (data);

				// Success needs status 200 and a product header starting with the server name;
				// anything else is reported as an error.
				if (Status.HttpStatus == 200 && Status.ProductHeader != null &&
					Status.ProductHeader.StartsWith (Settings.CC4IRemoteViewServerName))
					{
					IsValid = true;
					// Whatever follows the RV_SERVER prefix becomes the version; for a header of
					// RV_SERVER plus "x.y", WCVersion is "x.y".
					WCVersion = Status.ProductHeader.Substring (ConnectionUtils.RV_SERVER.Length);
					// Only the first data chunk is inspected; the connection is cancelled so
					// nothing else arrives after the result is reported.
					connection.Cancel ();
					NotifySuccessfulCompletion ();
					return;
					}

				IsValid = false;
				var Error = Status.HttpError != null ? Status.HttpError.ErrorDescription : "Invalid Web Console Url";
				connection.Cancel ();
				NotifyCompletedWithError (Error);
				}

			public override void FinishedLoading (NSUrlConnection connection) { }

			public override void FailedWithError (NSUrlConnection connection, NSError error)
				{
				IsValid = false;
				var Error = error.LocalizedDescription;
				NotifyCompletedWithError (Error);
				}

			public override void WillSendRequestForAuthenticationChallenge (NSUrlConnection connection, NSUrlAuthenticationChallenge challenge)
				{
				// We tried sending credentials before (whether we had them or not) and we still got challenged, so
				// either the username/password are incorrect or the inbound proxy service isn't allowing us through.
				// We want to fail before prompting for credentials in the inbound proxy case, but succeed after
				// supplying credentials, so we will accept the password challenge and handle the case of
				// ReceivedData not finding ProductHeader specially.
				if (challenge.ProposedCredential == null && ConnectionUtils.GatewayConnection != null &&
					(((challenge.ProtectionSpace.Host == ConnectionUtils.GatewayConnection.ProtectionSpace.Host)
						&& (challenge.ProtectionSpace.Port == ConnectionUtils.GatewayConnection.ProtectionSpace.Port))))
					{
					challenge.Sender.CancelAuthenticationChallenge (challenge);
					return;
					}

				int challengeNumber = ConnectionUtils.GetAuthenticationChallengeNumber (challenge);

				// For some reason, we get challenged twice for WebConsole servers, so the last credential we tried
				// (failure number 1, which isn't sent to us here) was incorrect, so doesn't need inspection, but
				// we do want to know if we tried cached creds and if the ones we just tried are the same.
				if (challengeNumber == 0 && ConnectionUtils.GatewayConnection == null)
					{
					/* Just try the request again, using the credentials for the gateway, which we get
					 * automatically.  There's the possibility for a DoS loop here if the server
					 * argues with us every time, but we understand that and accept the risk
					 * for now. */
					var cgi = ConnectionUtils.CreateRequest (connection.OriginalRequest.Url,
						Settings.Singleton.GetSavedCredential (ConnectionUtils.GATEWAY_REALM),
						new Uri (ConnectionUtils.GATEWAY_REALM),
						ConnectionUtils.GATEWAY_AUTH_METHOD);
					connection.Cancel ();

					// The retry reuses this delegate, so its events still reach the validator.
					NSUrlConnection.FromRequest (cgi.Request, this);
					return;
					}

				if (ConnectionUtils.GatewayConnection == null)
					{
					// This is static and shared: later challenges to this host and port that carry
					// no proposed credential are cancelled above.
					ConnectionUtils.GatewayConnection = challenge.ProposedCredential;
					ConnectionUtils.GatewayConnectionAuthMethod = "Plain";
					}

				/** Must set proposed credentials, as calling Cancel will */
				/** result in a FailedWithError notification in ourself. */
				challenge.Sender.UseCredential (challenge.ProposedCredential, challenge);
				}

			private void NotifySuccessfulCompletion ()
				{
				if (SuccessfulCompletion != null)
					SuccessfulCompletion (this, EventArgs.Empty);
				}

			private void NotifyCompletedWithError (string Error)
				{
				if (CompletedWithError != null)
					CompletedWithError (this, Error);
				}
			}

		#endregion //class ConnectionDelegate
		}
	}
