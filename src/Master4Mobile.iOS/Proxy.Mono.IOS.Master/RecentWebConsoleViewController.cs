/*
 * Lists saved web consoles from WebConsoles and opens the chosen one in a proxy web view. Before
 * each appearance the list is refreshed and the table reloaded, and row numbers index straight
 * into WebConsoles. Selecting a row builds the web view controller and pushes it once it raises
 * OnLoaded. Deleting a row removes the entry, tries to save the list, updates the table and clears
 * the cached page for that URL.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;

using Proxy.Mono.Common.Cache;
using Proxy.Mono.Common.Web;
using Proxy.Mono.IOS.WebViewControl;

namespace Proxy.Mono.IOS.Master
{

    public partial class RecentWebConsoleViewController : UITableViewController, IWebViewControllerUrlSchemeHandler
    {

        #region Override Methods		
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }

        public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);

            //Update table with latest data
            WebConsoles.Refresh();
            // Refresh runs first so the reload reads the latest entries.
            TableView.ReloadData();
		}

        /// <summary>
        /// The pop assumes the first controller in the stack is itself a UINavigationController;
        /// otherwise the cast throws.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            //Clear the splitviewcontroller navigation bar in iPhone mode
            if(NavigationController.ViewControllers.Length == 2)
            {
                //We are in "gateway" splitview controller mode - clear the first tab
                ((UINavigationController)NavigationController.ViewControllers[0]).PopToRootViewController(false);
            }
        }

        public override nint RowsInSection(UITableView tableView, nint section)
        {
            return WebConsoles.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var webConsole = WebConsoles[(int)indexPath.Row];
            var cell = (RecentWebConsoleTableViewCell)tableView.DequeueReusableCell("RecentWebConsoleTableViewCell");
            cell.WebConsoleName = webConsole.Name;
            cell.WebConsoleDescription = webConsole.Url;
            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			WebConsoleList.WebConsoleParams webConsole = WebConsoles[(int)indexPath.Row];

            // The controller is created here but pushed only from the OnLoaded handler, so if
            // OnLoaded never fires, nothing is shown.
            var proxyWebViewController = this.CreateProxyWebViewController(new Uri(webConsole.Url), forceNoCaching: false);
            proxyWebViewController.OnLoaded += delegate {

                NavigationController.ClearCurrentNavBar();

                //Push our proxy webview onto the stack
                NavigationController.PushViewController(proxyWebViewController, true);
            };
		}


        public override void CommitEditingStyle(UITableView tableView, UITableViewCellEditingStyle editingStyle, NSIndexPath indexPath)
		{
			// The URL is read before Remove because afterwards this index points at the next
			// console.
			var uri = WebConsoles[(int)indexPath.Row].Url;

			WebConsoles.Remove((int)indexPath.Row);

            //Save the entire cache structure            
			try
			{
				// A failed save is only logged, so the row is still deleted and the cache still
				// cleared.
				WebConsoles.Save();
			}
			catch(Exception e)
			{
				Console.WriteLine("RecentWebConsoleViewController:CommitEditingStyle:Exception:" + e.StackTrace.ToString());
			}
            tableView.DeleteRows(new NSIndexPath[] { indexPath }, UITableViewRowAnimation.Fade);

            ClearCachedProxyWebViewController(uri);
		}

        /// <summary>
        /// Base is not called, so segues get no preparation here.
        /// </summary>
        public override void PrepareForSegue(UIStoryboardSegue segue, NSObject sender)
        {
            //This is now handled in RowSelected
	    }
		#endregion

		#region Private Methods

        private void ClearCachedProxyWebViewController(String WebConsoleUrl)
        {
            // Uses the same forceNoCaching: false as RowSelected and the shared user agent to
            // describe the URL load whose cache entry is cleared.
            LoadCachedUrl cachedUrl = new LoadCachedUrl(WebConsoleUrl, Utils.UserAgent, forceNoCaching: false);
            
            LoadCachedUrlController.Instance.ClearCachedUrl(cachedUrl);
        }

        /// <summary>
        /// Each tap flips editing and installs a new bar button wired back here: Done while
        /// editing, Edit otherwise.
        /// </summary>
        partial void EnterEditMode(NSObject sender)
        {
            if (TableView.Editing)
            {
                TableView.SetEditing(false, true);
                NavigationItem.LeftBarButtonItem = UIButton.FromType(UIButtonType.InfoLight).ToBarButtonItem(UIControlEvent.TouchUpInside, EnterEditMode);
                NavigationItem.LeftBarButtonItem.Image = null;
                NavigationItem.LeftBarButtonItem.SystemItem = UIBarButtonSystemItem.Edit;
                NavigationItem.LeftBarButtonItem.Title = "Edit";
            }
            else
            {
                TableView.SetEditing(true, true);
                NavigationItem.LeftBarButtonItem = UIButton.FromType(UIButtonType.InfoLight).ToBarButtonItem(UIControlEvent.TouchUpInside, EnterEditMode);
                NavigationItem.LeftBarButtonItem.Image = null;
                NavigationItem.LeftBarButtonItem.SystemItem = UIBarButtonSystemItem.Done;
                NavigationItem.LeftBarButtonItem.Title = "Done";
            }
        }

        #endregion
    }

}
