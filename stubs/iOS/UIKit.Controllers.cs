// Stand-in for iOS (UIKit): view controllers with their lifecycle calls, navigation, tab bar, split view,
// presentation, tables, bar items, alerts, gesture recognizers and the application object.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public partial class UIViewController : UIResponder
	{
		internal UIView view;
		bool loaded;
		UINavigationItem navigationItem;

		public UIViewController() { }

		public UIViewController(NativeHandle handle) : base(handle) { }

		// Loads the view once (LoadView, then ViewDidLoad).
		public UIView View
		{
			get
			{
				if (!loaded)
				{
					loaded = true;
					if (view == null)
						LoadView();
					view ??= new UIView(UIScreen.MainScreen.Bounds);
					ViewDidLoad();
				}
				return view;
			}
			set => view = value;
		}

		public bool IsViewLoaded => loaded;

		public void LoadViewIfNeeded() => _ = View;

		// Children of a container: their parent is the container.
		internal UIViewController[] Adopt(UIViewController[] children)
		{
			foreach (var child in children ?? new UIViewController[0])
				child.ParentViewController = this;
			return children ?? new UIViewController[0];
		}

		public virtual string Title { get; set; }

		/// <summary>
		/// Title is copied once, when the item is first made, and setting Title later leaves the
		/// item's title as it was; in UIKit, setting a controller's title also updates its
		/// navigation item.
		/// </summary>
		public UINavigationItem NavigationItem => navigationItem ??= new UINavigationItem { Title = Title };

		public UIViewController ParentViewController { get; internal set; }

		public UIViewController PresentedViewController { get; private set; }

		public UIViewController PresentingViewController { get; private set; }

		public UIStoryboard Storyboard { get; internal set; }

		public UINavigationController NavigationController => Ancestor<UINavigationController>();

		public UITabBarController TabBarController => Ancestor<UITabBarController>();

		T Ancestor<T>() where T : UIViewController
		{
			for (var parent = ParentViewController ?? PresentingViewController; parent != null; parent = parent.ParentViewController ?? parent.PresentingViewController)
				if (parent is T found)
					return found;
			return null;
		}

		public virtual void LoadView() { }

		public virtual void AwakeFromNib() { }

		public virtual void ViewDidLoad() { }

		public virtual void ViewWillAppear(bool animated) { }

		public virtual void ViewDidAppear(bool animated) { }

		public virtual void ViewWillDisappear(bool animated) { }

		public virtual void ViewDidDisappear(bool animated) { }

		public virtual void ViewWillLayoutSubviews() { }

		public virtual void ViewDidLayoutSubviews() { }

		public virtual void DidRotate(UIInterfaceOrientation fromInterfaceOrientation) { }

		public virtual void DidReceiveMemoryWarning() { }

		public virtual void PrepareForSegue(UIStoryboardSegue segue, NSObject sender) { }

		/// <summary>
		/// Does nothing here; in UIKit it makes the system ask the controller again for its status
		/// bar appearance.
		/// </summary>
		public void SetNeedsStatusBarAppearanceUpdate() { }

		// The screen this controller shows: itself, or the screen of what it contains or presents.
		internal virtual UIViewController ShownController => PresentedViewController?.ShownController ?? this;

		// Shows the view, in its container's view or the window, with the lifecycle calls.
		internal void Appear(bool animated)
		{
			var loaded = View;
			if (loaded.Superview == null)
				(ParentViewController?.View ?? UIApplication.SharedApplication.KeyWindow ?? new UIWindow(UIScreen.MainScreen.Bounds)).AddSubview(loaded);
			ViewWillAppear(animated);
			ViewWillLayoutSubviews();
			ViewDidLayoutSubviews();
			ViewDidAppear(animated);
			UIApplication.SharedApplication.ScreenChanged();
		}

		internal void Disappear(bool animated)
		{
			ViewWillDisappear(animated);
			View.RemoveFromSuperview();
			ViewDidDisappear(animated);
		}

		// Refused, as iOS does, from a controller whose view is not in the window: one that is neither the screen
		// shown nor one that contains or presents it.
		public virtual void PresentViewController(UIViewController viewControllerToPresent, bool animated, Action completionHandler)
		{
			var shown = UIApplication.SharedApplication.ShownViewController;
			while (shown != null && shown != this)
				shown = shown.ParentViewController ?? shown.PresentingViewController;
			if (shown == null)
			{
				UIApplication.screen.WriteLine($"Warning: Attempt to present {viewControllerToPresent.GetType().Name} on {GetType().Name} whose view is not in the window hierarchy.");
				return;
			}
			var host = this;
			while (host.PresentedViewController != null)
				host = host.PresentedViewController;
			host.PresentedViewController = viewControllerToPresent;
			viewControllerToPresent.PresentingViewController = host;
			viewControllerToPresent.Appear(animated);
			// The handler runs at once, before returning, even when animated; UIKit calls it only
			// after the transition has finished.
			completionHandler?.Invoke();
		}

		public virtual void DismissViewController(bool animated, Action completionHandler)
		{
			var presented = PresentedViewController ?? this;
			var presenter = presented.PresentingViewController;
			if (presenter != null)
			{
				presenter.PresentedViewController = null;
				presented.PresentingViewController = null;
				presented.Disappear(animated);
				UIApplication.SharedApplication.ScreenChanged();
			}
			completionHandler?.Invoke();
		}
	}

	public class UINavigationController : UIViewController
	{
		readonly List<UIViewController> stack = new List<UIViewController>();

		public UINavigationController() { }

		public UINavigationController(NativeHandle handle) : base(handle) { }

		public UIViewController[] ViewControllers
		{
			get => stack.ToArray();
			set
			{
				stack.Clear();
				foreach (var controller in value)
				{
					controller.ParentViewController = this;
					stack.Add(controller);
				}
			}
		}

		public UIViewController TopViewController => stack.LastOrDefault();

		public bool NavigationBarHidden { get; set; }

		internal override UIViewController ShownController => PresentedViewController?.ShownController ?? TopViewController?.ShownController ?? this;

		public virtual void PushViewController(UIViewController viewController, bool animated)
		{
			var previous = TopViewController;
			viewController.ParentViewController = this;
			stack.Add(viewController);
			if (IsViewLoaded)
			{
				previous?.Disappear(animated);
				viewController.Appear(animated);
			}
		}

		public virtual UIViewController PopViewController(bool animated)
		{
			if (stack.Count < 2)
				return null;
			var top = stack[^1];
			stack.RemoveAt(stack.Count - 1);
			top.Disappear(animated);
			top.ParentViewController = null;
			TopViewController.Appear(animated);
			return top;
		}

		public virtual UIViewController[] PopToRootViewController(bool animated)
		{
			var popped = new List<UIViewController>();
			while (stack.Count > 1)
			{
				popped.Add(stack[^1]);
				stack.RemoveAt(stack.Count - 1);
				popped[^1].Disappear(animated);
				popped[^1].ParentViewController = null;
			}
			if (popped.Count > 0)
				TopViewController.Appear(animated);
			return popped.ToArray();
		}

		public override void ViewWillAppear(bool animated) => TopViewController?.Appear(animated);
	}

	public class UITabBarController : UIViewController
	{
		UIViewController[] controllers = new UIViewController[0];
		nint selected;

		public UITabBarController() { }

		public UITabBarController(NativeHandle handle) : base(handle) { }

		public UIViewController[] ViewControllers
		{
			get => controllers;
			set => controllers = Adopt(value);
		}

		public UIViewController SelectedViewController => selected < controllers.Length ? controllers[(int)selected] : null;

		public UITabBar TabBar { get; } = new UITabBar();

		internal override UIViewController ShownController => PresentedViewController?.ShownController ?? SelectedViewController?.ShownController ?? this;

		public nint SelectedIndex
		{
			get => selected;
			set
			{
				if (value == selected || value < 0 || value >= controllers.Length)
					return;
				SelectedViewController?.Disappear(false);
				selected = value;
				if (IsViewLoaded)
					SelectedViewController.Appear(false);
			}
		}

		public override void ViewWillAppear(bool animated) => SelectedViewController?.Appear(animated);
	}

	// The share sheet (mail, messages, ...) with the items to share.
	public class UIActivityViewController : UIViewController
	{
		/// <summary>
		/// The application activities are not kept, unlike UIKit, which offers them in the sheet.
		/// </summary>
		public UIActivityViewController(NSObject[] activityItems, UIActivity[] applicationActivities)
		{
			ActivityItems = activityItems;
		}

		public NSObject[] ActivityItems { get; }
	}

	public class UIActivity : NSObject
	{
	}

	public class UITabBar : UIView
	{
	}

	public class UISplitViewControllerDelegate : NSObject
	{
	}

	public class UISplitViewController : UIViewController
	{
		UIViewController[] controllers = new UIViewController[0];

		public UISplitViewController() { }

		public UISplitViewController(NativeHandle handle) : base(handle) { }

		public UIViewController[] ViewControllers
		{
			get => controllers;
			set => controllers = Adopt(value);
		}

		public nfloat PreferredPrimaryColumnWidthFraction { get; set; }

		public bool ShowsSecondaryOnlyButton { get; set; }

		public UISplitViewControllerDelegate Delegate { get; set; }

		internal override UIViewController ShownController => PresentedViewController?.ShownController ?? controllers.FirstOrDefault()?.ShownController ?? this;

		public override void ViewWillAppear(bool animated)
		{
			foreach (var controller in controllers)
				controller.Appear(animated);
		}
	}

	public class UITableViewCell : UIView
	{
		public UITableViewCell() { }

		public UITableViewCell(NativeHandle handle) : base(handle) { }

		public UITableViewCell(NSCoder coder) : base(coder) { }

		// The segue a tap on the cell performs (storyboard).
		internal Action SegueOnTap { get; set; }
	}

	public partial class UITableView : UIScrollView
	{
		readonly List<UITableViewCell> visibleCells = new List<UITableViewCell>();

		public UITableView() { }

		public UITableView(NativeHandle handle) : base(handle) { }

		public UITableView(CGRect frame) : base(frame) { }

		// The controller that answers for sections, rows and cells.
		internal UITableViewController Controller { get; set; }

		public bool Editing { get; set; }

		public UITableViewCell[] VisibleCells => visibleCells.ToArray();

		public void SetEditing(bool editing, bool animated) => Editing = editing;

		/// <summary>
		/// Builds a cell for every row of every section, so VisibleCells holds all rows; UIKit asks
		/// only for the cells on screen.
		/// </summary>
		public void ReloadData()
		{
			visibleCells.Clear();
			if (Controller == null)
				return;
			nint sections = Controller.NumberOfSections(this);
			for (nint section = 0; section < sections; section++)
			{
				nint rows = Controller.RowsInSection(this, section);
				for (nint row = 0; row < rows; row++)
				{
					var cell = Controller.GetCell(this, NSIndexPath.FromRowSection(row, section));
					if (cell != null)
						visibleCells.Add(cell);
				}
			}
		}

		/// <summary>
		/// Rebuilds the whole table from the controller; UIKit removes just those rows, animated,
		/// and throws when the row counts given afterwards don't match.
		/// </summary>
		public void DeleteRows(NSIndexPath[] atIndexPaths, UITableViewRowAnimation withRowAnimation) => ReloadData();
	}

	public class UITableViewController : UIViewController
	{
		public UITableViewController() { }

		public UITableViewController(NativeHandle handle) : base(handle) { }

		public UITableView TableView
		{
			get => View as UITableView;
			set
			{
				value.Controller = this;
				view = value;
			}
		}

		public override void LoadView()
		{
			TableView = new UITableView(UIScreen.MainScreen.Bounds);
		}

		// A table with static content answers with its cells.
		public virtual nint NumberOfSections(UITableView tableView) => Math.Max(1, tableView.StaticSections.Count);

		public virtual nint RowsInSection(UITableView tableView, nint section) => section < tableView.StaticSections.Count ? tableView.StaticSections[(int)section].Count : 0;

		public virtual UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath) => tableView.StaticSections[(int)indexPath.Section][(int)indexPath.Row];

		public virtual void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section < tableView.StaticSections.Count)
				tableView.StaticSections[(int)indexPath.Section][(int)indexPath.Row].SegueOnTap?.Invoke();
		}

		public virtual void CommitEditingStyle(UITableView tableView, UITableViewCellEditingStyle editingStyle, NSIndexPath indexPath) { }

		public override void ViewWillAppear(bool animated) => TableView.ReloadData();
	}

	public class UIBarButtonItem : NSObject
	{
		public UIBarButtonItem(NativeHandle handle) : base(handle) { }

		public UIBarButtonItem(UIView customView) { CustomView = customView; }

		public event EventHandler Clicked;

		public string Title { get; set; }

		public UIImage Image { get; set; }

		public bool Enabled { get; set; } = true;

		public UIBarButtonSystemItem SystemItem { get; set; }

		public UIView CustomView { get; set; }

		public string AccessibilityLabel { get; set; }

		// What a tap on the item calls: its Clicked handlers, or its custom view's touch-up handlers.
		public void SendClicked()
		{
			if (Clicked != null)
				Clicked(this, EventArgs.Empty);
			else
				(CustomView as UIControl)?.SendActionForControlEvents(UIControlEvent.TouchUpInside);
		}
	}

	public class UIToolbar : UIView
	{
		public UIToolbar(NativeHandle handle) : base(handle) { }

		public UIBarButtonItem[] Items { get; set; } = new UIBarButtonItem[0];
	}

	public class UINavigationItem : NSObject
	{
		public UINavigationItem() { }

		public UINavigationItem(NativeHandle handle) : base(handle) { }

		public string Title { get; set; }

		public UIBarButtonItem LeftBarButtonItem { get; set; }

		public UIBarButtonItem RightBarButtonItem { get; set; }
	}

	public class UINavigationBar : UIView
	{
		public UINavigationBar(NativeHandle handle) : base(handle) { }

		public UIColor BarTintColor { get; set; }

		public UINavigationItem[] Items { get; set; } = new UINavigationItem[0];

		public UINavigationItem TopItem => Items.LastOrDefault();
	}

	public class UIStoryboardSegue : NSObject
	{
		public UIStoryboardSegue(UIViewController destination) { DestinationViewController = destination; }

		public UIViewController DestinationViewController { get; }
	}

	public class UIAlertAction : NSObject
	{
		Action<UIAlertAction> handler;

		/// <summary>
		/// The style is dropped, unlike UIKit, whose action keeps it as its Style.
		/// </summary>
		public static UIAlertAction Create(string title, UIAlertActionStyle style, Action<UIAlertAction> handler) =>
			new UIAlertAction { Title = title, handler = handler };

		public string Title { get; private set; }

		// What a tap on the action's button calls: the alert goes away and the action's handler runs.
		public void Tap(UIAlertController alert)
		{
			alert.DismissViewController(true, null);
			handler?.Invoke(this);
		}
	}

	public class UIAlertController : UIViewController
	{
		readonly List<UIAlertAction> actions = new List<UIAlertAction>();

		/// <summary>
		/// The preferred style is dropped; UIKit keeps it and shows an action sheet or an alert to
		/// match.
		/// </summary>
		public static UIAlertController Create(string title, string message, UIAlertControllerStyle preferredStyle) =>
			new UIAlertController { Title = title, Message = message };

		public string Message { get; set; }

		public UIAlertAction[] Actions => actions.ToArray();

		public void AddAction(UIAlertAction action) => actions.Add(action);
	}

	public class UIGestureRecognizer : NSObject
	{
		readonly Action<UIGestureRecognizer> action;
		CGPoint location;

		public UIGestureRecognizer(Action action) { this.action = _ => action(); }

		internal UIGestureRecognizer(Action<UIGestureRecognizer> action) { this.action = action; }

		public bool Enabled { get; set; } = true;

		public UIGestureRecognizerState State { get; set; }

		public UIView View { get; internal set; }

		public bool CancelsTouchesInView { get; set; } = true;

		/// <summary>
		/// Gives the last delivered location whatever view is passed; UIKit converts the point into
		/// that view's coordinates.
		/// </summary>
		public CGPoint LocationInView(UIView view) => location;

		// Delivers a touch at a location (in the recognizer's view) and state; the action runs when the
		// recognizer is enabled and attached to a view. iOS does this part on a device.
		public void Deliver(CGPoint Location, UIGestureRecognizerState State)
		{
			if (!Enabled || View == null)
				return;
			location = Location;
			this.State = State;
			Touched(Location, State);
			action?.Invoke(this);
		}

		internal virtual void Touched(CGPoint location, UIGestureRecognizerState state) { }
	}

	public class UITapGestureRecognizer : UIGestureRecognizer
	{
		public UITapGestureRecognizer(Action action) : base(action) { }

		public UITapGestureRecognizer(Action<UITapGestureRecognizer> action) : base(g => action((UITapGestureRecognizer)g)) { }

		/// <summary>
		/// Not enforced: Deliver runs the action on any single delivery, unlike UIKit, which waits
		/// for this many taps.
		/// </summary>
		public nuint NumberOfTapsRequired { get; set; } = 1;

		public nuint NumberOfTouchesRequired { get; set; } = 1;
	}

	public class UILongPressGestureRecognizer : UIGestureRecognizer
	{
		public UILongPressGestureRecognizer(Action<UILongPressGestureRecognizer> action) : base(g => action((UILongPressGestureRecognizer)g)) { }

		/// <summary>
		/// Not enforced: no time is measured before the action runs, unlike UIKit, which recognizes
		/// only presses held this long.
		/// </summary>
		public double MinimumPressDuration { get; set; } = 0.5;

		public nuint NumberOfTouchesRequired { get; set; } = 1;
	}

	public class UIPanGestureRecognizer : UIGestureRecognizer
	{
		CGPoint start;
		CGPoint current;

		public UIPanGestureRecognizer(Action action) : base(action) { }

		public UIPanGestureRecognizer(Action<UIPanGestureRecognizer> action) : base(g => action((UIPanGestureRecognizer)g)) { }

		internal override void Touched(CGPoint location, UIGestureRecognizerState state)
		{
			if (state == UIGestureRecognizerState.Began)
				start = location;
			current = location;
		}

		/// <summary>
		/// The view argument is ignored here and in SetTranslation; UIKit gives the translation in
		/// that view's coordinates.
		/// </summary>
		public CGPoint TranslationInView(UIView view) => new CGPoint(current.X - start.X, current.Y - start.Y);

		public void SetTranslation(CGPoint translation, UIView view) => start = new CGPoint(current.X - translation.X, current.Y - translation.Y);
	}

	public class UIScreenEdgePanGestureRecognizer : UIPanGestureRecognizer
	{
		/// <summary>
		/// No screen edge is checked, unlike UIKit, which recognizes only pans that start at the
		/// edges set in its Edges property.
		/// </summary>
		public UIScreenEdgePanGestureRecognizer(Action action) : base(action) { }
	}

	public class UIApplicationDelegate : NSObject
	{
		public virtual UIWindow Window { get; set; }

		public virtual bool FinishedLaunching(UIApplication application, NSDictionary launchOptions) => true;

		public virtual bool OpenUrl(UIApplication app, NSUrl url, NSDictionary options) => false;

		public virtual void OnActivated(UIApplication application) { }

		public virtual void OnResignActivation(UIApplication application) { }

		public virtual void DidEnterBackground(UIApplication application) { }

		public virtual void WillEnterForeground(UIApplication application) { }

		public virtual void WillTerminate(UIApplication application) { }
	}

	public partial class UIApplication : UIResponder
	{
		public static UIApplication SharedApplication { get; } = new UIApplication();

		public UIApplicationDelegate Delegate { get; set; }

		public UIWindow KeyWindow { get; set; }

		public bool StatusBarHidden { get; set; }

		public bool NetworkActivityIndicatorVisible { get; set; }

		// This device has no app for other URL schemes than the web's and the app's own (Info.plist's CFBundleURLTypes).
		public bool CanOpenUrl(NSUrl url) => url.Scheme == "http" || url.Scheme == "https" || OwnSchemes.Contains(url.Scheme);

		// The app's own schemes go to its delegate.
		public bool OpenUrl(NSUrl url) => OwnSchemes.Contains(url.Scheme) ? Delegate.OpenUrl(this, url, new NSDictionary()) : CanOpenUrl(url);

		static IEnumerable<string> OwnSchemes => (NSBundle.MainBundle.InfoDictionary[(NSString)"CFBundleURLTypes"] as NSArray ?? new NSArray(new NSObject[0]))
			.OfType<NSDictionary>().SelectMany(t => (t[(NSString)"CFBundleURLSchemes"] as NSArray)?.Select(s => s.ToString()) ?? new string[0]);

	}
}
