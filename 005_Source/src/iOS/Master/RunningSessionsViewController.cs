using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

using Foundation;
using UIKit;
using Proxy.Mono.IOS.CommonControls;

namespace Proxy.Mono.IOS.Master
{
	[SuppressMessage("Interoperability","CA1422:Validate platform compatibility",Justification="<Pending>")]
	[SuppressMessage("Interoperability","CA1416:Platform compatibility",Justification="<Pending>")]
	public partial class RunningSessionsViewController : UITableViewController
	{
	}
}
