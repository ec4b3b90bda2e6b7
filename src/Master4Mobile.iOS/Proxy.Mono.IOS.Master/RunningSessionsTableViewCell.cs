/*
 * Table cell for one running session, with write-only properties that copy values into
 * designer-created labels and an image view.
 */
using UIKit;
using Foundation;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Proxy.Mono.IOS.Master
{
	public partial class RunningSessionsTableViewCell : UITableViewCell
	{
		#region Public properties

		public string Name {
			set {
				// When the outlet is null, for example after ReleaseDesignerOutlets has cleared
				// it, the value is dropped rather than stored.
				if (NameDisplay != null) {
					NameDisplay.Text = value;
				}
			}
		}

		public UIImage Thumbnail {
			set {
				if (ThumbnailDisplay != null) {
					ThumbnailDisplay.Image = value;
				}
			}
		}

		public string GatewayName {
			set {
				if (GatewayDisplay != null) {
					GatewayDisplay.Text = value;
				}
			}
		}

		public string Username {
			set {
				if (UsernameDisplay != null) {
					UsernameDisplay.Text = value;
				}
			}
		}
		#endregion
	}
}
