using System;
using Foundation;
using UIKit;
using Proxy.Mono.IOS.CommonControls;

namespace Proxy.Mono.IOS.Master
{
	public partial class WebConsoleModifyEntryView : UIViewController
	{
		#region Events

		public event EventHandler ChangesSaved;

		public event EventHandler DidDisappear;
		#endregion

		#region Public members

		/// <summary>
		/// Specifies whether the modify UI is displayed in "modify" mode 
		/// (with an existing entry) or in "new" mode (no existing entry).
		/// </summary>
		public bool ModifyMode {
			// SaveButton and MainNavigationItem must already be connected, so set this only after
			// the view has loaded.
			set {
				if (value) { // Modify
					SaveButton.AccessibilityLabel = "Save changes.";
					MainNavigationItem.Title = "Modify Web Console";
				} else { // Add
					SaveButton.AccessibilityLabel = "Add web console.";
					MainNavigationItem.Title = "Add Web Console";
				}
			}
		}

		public bool ValidateMode {
			set {
				// True passes false to both EnableUI flags; false passes true to both.
				if (value) {
					EnableUI(false, false);
				} else {
					EnableUI(true, true);
				}
			}
		}

		/// <summary>
		/// Index of item being modified.
		/// </summary>
		public int ItemIndex {
			set {
				Console.WriteLine($"SetItemIndex : {value}");
			}
		}

		#endregion
	}
}
