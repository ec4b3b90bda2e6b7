using System;
using Proxy.Mono.IOS.CommonControls.Common;
using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    [Register("ConfigurationViewController")]
    public class ConfigurationViewController : UITableViewController
	{
		[Outlet]
		private UIKit.UILabel AboutVersionDisplay { get; set; }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Register custom version and copyright display
			var CopyrightText = "Version " + Shared.Constants.ApplicationVersion +
			                    "\nCopyright (c) 2015 - 2019 - Example Software. All rights reserved.";
			// The outlet has to be connected by the storyboard before ViewDidLoad, or setting Text
			// here throws.
			this.AboutVersionDisplay.Text = CopyrightText;
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);

            // Update with new configuration
            Global.Configuration.UpdateView();
        }

        public override void PrepareForSegue(UIStoryboardSegue segue, NSObject sender)
        {
            // Forward to base
            base.PrepareForSegue(segue, sender);

            // Check if web loader or gateway, update values 
            if (segue.DestinationViewController is WebLoaderViewController)
            {
                // Update login source and target
                var webLoader = segue.DestinationViewController as WebLoaderViewController;
                // The web loader always gets a plain http address built from the configuration's
                // host and port, together with the login colour style and help text.
                webLoader.LoginUrl = Global.GetAddressProtocol("http://", Global.Configuration.WebLoaderEntryHost,
                                     Global.Configuration.WebLoaderEntryPort);
                webLoader.ColorStyle = WebLoaderViewController.ColorStyleEnum.Login;
                webLoader.HelpText = "Use the default username and password unless you have changed them on the remote computer in the Web Loader configuration.";
            }

			else if (segue.DestinationViewController is WebViewController)
			{
				// Update login source and target
				var webViewController = segue.DestinationViewController as WebViewController;
				webViewController.HomeUrl = "https://" + Global.PreferenceOptions.GatewayHost + ":" + Global.PreferenceOptions.GatewayPort + "/HTML5VNC/";
                System.Diagnostics.Debug.WriteLine("****** Setting webViewController.HomeUrl = {0}", webViewController.HomeUrl);
            }

            else if (segue.DestinationViewController is GatewayLoginViewController)
            {
				// Update login source and target
				var gatewayLogin = segue.DestinationViewController as GatewayLoginViewController;
				System.Diagnostics.Debug.WriteLine("****** SSLLogin *****");
				// The gateway login reads its preference source over http from the configuration's
				// login host and port, and it is given the fixed preference name "ssl".
				gatewayLogin.PreferenceSource = Global.GetAddressProtocol("http://",
					Global.Configuration.GatewayLoginHost, Global.Configuration.GatewayLoginPort);
				gatewayLogin.LoginPreference = "ssl";
				gatewayLogin.ColorStyle = GatewayLoginViewController.ColorStyleEnum.Login;
			}
		}

        public override void ViewDidAppear(bool animated)
        {
			base.ViewDidAppear(animated);

            // Update our theme setting
            this.SetNeedsStatusBarAppearanceUpdate();
        }

        /// <summary>
        /// Because of the null check, a second call does nothing and cannot dispose the label
        /// twice.
        /// </summary>
        private void ReleaseDesignerOutlets()
		{
			if (AboutVersionDisplay != null)
			{
				AboutVersionDisplay.Dispose();
				AboutVersionDisplay = null;
			}
		}
	}
}
