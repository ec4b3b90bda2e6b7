// Stand-in for iOS (Foundation): the objects, collections, notifications, URLs and credentials of the
// .NET iOS API that the project calls, headless and plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }

		public RegisterAttribute(string name, bool isWrapper) { Name = name; }

		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector) { Selector = selector; }

		public string Selector { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class OutletAttribute : Attribute
	{
		public OutletAttribute() { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : Attribute
	{
		public ActionAttribute(string selector) { Selector = selector; }

		public string Selector { get; set; }
	}

	public class NSObject : INativeObject, IDisposable
	{
		Dictionary<string, NSObject> values;

		public NSObject() { Handle = NativeHandle.Next(); }

		public NSObject(NativeHandle handle) { Handle = handle == NativeHandle.Zero ? NativeHandle.Next() : handle; }

		public NSObject(NSCoder coder) : this() { }

		public NativeHandle Handle { get; private set; }

		public static NSObject FromObject(object obj) => obj switch
		{
			null => null,
			NSObject o => o,
			string s => new NSString(s),
			bool b => NSNumber.FromBoolean(b),
			IConvertible c => NSNumber.FromDouble(c.ToDouble(null)),
			_ => new NSObject()
		};

		/// <summary>
		/// Any key is kept in a dictionary, and no property is set. In iOS, key-value coding goes
		/// through the object's accessors and throws for a key it does not define.
		/// </summary>
		public virtual void SetValueForKey(NSObject value, NSString key)
		{
			values ??= new Dictionary<string, NSObject>();
			values[key.ToString()] = value;
		}

		public virtual NSObject ValueForKey(NSString key) => values != null && values.TryGetValue(key.ToString(), out var v) ? v : null;

		public void InvokeOnMainThread(Action action) => MainThread.Invoke(action);

		public void BeginInvokeOnMainThread(Action action) => MainThread.BeginInvoke(action);

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) { }
	}

	// Runs what InvokeOnMainThread and BeginInvokeOnMainThread hand it on the main thread.
	// (the main run loop's thread once it runs; the calling thread before).
	public static class MainThread
	{
		public static void Invoke(Action action)
		{
			var loop = CoreFoundation.CFRunLoop.Main;
			if (!loop.IsRunning || loop.IsCurrent)
			{
				action();
				return;
			}
			using var done = new System.Threading.ManualResetEventSlim();
			Exception error = null;
			loop.Post(() =>
			{
				try { action(); }
				catch (Exception ex) { error = ex; }
				finally { done.Set(); }
			});
			done.Wait();
			if (error != null)
				throw error;
		}

		public static void BeginInvoke(Action action)
		{
			var loop = CoreFoundation.CFRunLoop.Main;
			if (loop.IsRunning)
				loop.Post(action);
			else
				action();
		}
	}

	public class NSDate : NSObject
	{
		internal DateTime Value { get; private set; }

		public static NSDate FromTimeIntervalSinceNow(double secs) => new NSDate { Value = DateTime.Now.AddSeconds(secs) };
	}

	// The run loop of the calling thread: the main loop on the main thread; on any other thread one with no
	// sources, which returns at once.
	public class NSRunLoop : NSObject
	{
		public static NSRunLoop Current { get; } = new NSRunLoop();

		public void RunUntil(NSDate date)
		{
			if (CoreFoundation.CFRunLoop.Main.IsCurrent)
				CoreFoundation.CFRunLoop.Main.RunUntil(date.Value);
		}
	}

	public class NSCoder : NSObject
	{
	}

	public class NSString : NSObject, IComparable<NSString>
	{
		readonly string value;

		public NSString(string str) { value = str ?? ""; }

		public static explicit operator NSString(string str) => str == null ? null : new NSString(str);

		public static implicit operator string(NSString str) => str?.value;

		public override string ToString() => value;

		public override bool Equals(object obj) => obj is NSString other && other.value == value;

		public override int GetHashCode() => value.GetHashCode();

		public int CompareTo(NSString other) => string.CompareOrdinal(value, other?.value);
	}

	public class NSNumber : NSObject
	{
		/// <summary>
		/// Every number is a double, integers included, so integers past 2^53 lose precision;
		/// NSNumber in iOS keeps integers exact.
		/// </summary>
		readonly double value;

		NSNumber(double value) { this.value = value; }

		public static NSNumber FromInt32(int value) => new NSNumber(value);

		public static NSNumber FromDouble(double value) => new NSNumber(value);

		public static NSNumber FromBoolean(bool value) => new NSNumber(value ? 1 : 0);

		public int Int32Value => (int)value;

		public double DoubleValue => value;

		public bool BoolValue => value != 0;

		public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public class NSArray : NSObject, IEnumerable<NSObject>
	{
		internal readonly List<NSObject> items;

		public NSArray(IEnumerable<NSObject> items) { this.items = items.ToList(); }

		public nuint Count => (nuint)items.Count;

		public T GetItem<T>(nuint index) where T : NSObject => items[(int)index] as T;

		public IEnumerator<NSObject> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		internal readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject>();

		public NSDictionary() { }

		public static NSDictionary FromFile(string path) => File.Exists(path) ? PropertyList.Read(path) as NSDictionary : null;

		public nuint Count => (nuint)items.Count;

		public NSObject[] Values => items.Values.ToArray();

		public NSObject this[NSObject key] => ObjectForKey(key);

		public NSObject ObjectForKey(NSObject key) => key != null && items.TryGetValue(key, out var v) ? v : null;

		public bool ContainsKey(NSObject key) => items.ContainsKey(key);

		public override NSObject ValueForKey(NSString key) => ObjectForKey(key);

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	// Reads Apple XML property lists into NSDictionary, NSArray, NSString, NSNumber and NSData.
	static class PropertyList
	{
		public static NSObject Read(string path)
		{
			// Only XML property lists load here; a binary one makes the load throw, whereas iOS
			// reads both.
			var root = System.Xml.Linq.XElement.Load(path);
			return Parse(root.Name.LocalName == "plist" ? root.Elements().First() : root);
		}

		static NSObject Parse(System.Xml.Linq.XElement e)
		{
			switch (e.Name.LocalName)
			{
				case "dict":
					var dict = new NSDictionary();
					var children = e.Elements().ToList();
					for (int i = 0; i + 1 < children.Count; i += 2)
						dict.items[new NSString(children[i].Value)] = Parse(children[i + 1]);
					return dict;
				case "array":
					return new NSArray(e.Elements().Select(Parse));
				case "integer":
				case "real":
					return NSNumber.FromDouble(double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture));
				case "true":
					return NSNumber.FromBoolean(true);
				case "false":
					return NSNumber.FromBoolean(false);
				// "data" and "date" elements come back as NSString of their text, unlike iOS,
				// which gives NSData and NSDate.
				default:
					return new NSString(e.Value);
			}
		}
	}

	public class NSBundle : NSObject
	{
		static NSBundle main;

		NSBundle(string path) { BundlePath = path; }

		// The app bundle: the folder that the program runs from.
		public static NSBundle MainBundle => main ??= new NSBundle(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));

		public string BundlePath { get; }

		public NSDictionary InfoDictionary => NSDictionary.FromFile(Path.Combine(BundlePath, "Info.plist")) ?? new NSDictionary();

		public string PathForResource(string name, string ofType)
		{
			var path = Path.Combine(BundlePath, ofType == null ? name : name + "." + ofType);
			return File.Exists(path) ? path : null;
		}
	}

	public class NSNotification : NSObject
	{
		public NSNotification(NSDictionary userInfo) { UserInfo = userInfo; }

		public NSDictionary UserInfo { get; }
	}

	public class NSNotificationCenter : NSObject
	{
		sealed class Observer : NSObject
		{
			public NSString Name;
			public NSObject Sender;
			public NSObject Target;
			public Action<NSNotification> Handler;
		}

		readonly List<Observer> observers = new List<Observer>();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject = null)
		{
			var observer = new Observer { Name = aName, Sender = fromObject, Handler = notify };
			lock (observers)
				observers.Add(observer);
			return observer;
		}

		// Calls the observer's method exported under the selector's name.
		public void AddObserver(NSObject observer, Selector aSelector, NSString aName, NSObject anObject)
		{
			var method = observer.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(m => m.GetCustomAttribute<ExportAttribute>()?.Selector == aSelector.Name);
			lock (observers)
				observers.Add(new Observer { Target = observer, Name = aName, Sender = anObject, Handler = n => method.Invoke(observer, new object[] { n }) });
		}

		// Takes a token of AddObserver off, or every registration of an observer.
		public void RemoveObserver(NSObject observer)
		{
			lock (observers)
				observers.RemoveAll(o => o == observer || o.Target == observer);
		}

		public void PostNotificationName(string aName, NSObject anObject, NSDictionary aUserInfo = null)
		{
			var notification = new NSNotification(aUserInfo);
			List<Observer> targets;
			lock (observers)
				targets = observers.Where(o => (o.Name == null || o.Name.ToString() == aName) && (o.Sender == null || o.Sender == anObject)).ToList();
			foreach (var target in targets)
				target.Handler(notification);
		}
	}

	public class NSValue : NSObject
	{
		/// <summary>
		/// Always an empty rect here; in iOS it is the rect the value wraps.
		/// </summary>
		public CoreGraphics.CGRect CGRectValue { get; }
	}

	public class NSIndexPath : NSObject
	{
		public static NSIndexPath FromRowSection(nint row, nint section) => new NSIndexPath { Row = row, Section = section };

		public nint Row { get; private set; }

		public nint Section { get; private set; }
	}

	public class NSSet : NSObject
	{
	}

	public class NSSet<T> : NSSet where T : NSObject
	{
	}

	public class NSAttributedString : NSObject
	{
		public NSAttributedString(string str, CoreText.CTStringAttributes attributes)
		{
			Value = str;
			Attributes = attributes;
		}

		public string Value { get; }

		public CoreText.CTStringAttributes Attributes { get; }
	}

	public struct NSOperatingSystemVersion
	{
		public nint Major;
	}

	public class NSProcessInfo : NSObject
	{
		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

		/// <summary>
		/// Fixed at 17 here; iOS reports the system it runs on.
		/// </summary>
		public NSOperatingSystemVersion OperatingSystemVersion => new NSOperatingSystemVersion { Major = 17 };
	}

	public class NSUrl : NSObject
	{
		readonly Uri uri;
		readonly string text;

		public NSUrl(string urlString)
		{
			text = urlString;
			Uri.TryCreate(urlString, UriKind.Absolute, out uri);
		}

		public static NSUrl FromFilename(string path) => new NSUrl(new Uri(System.IO.Path.GetFullPath(path)).AbsoluteUri);

		public string Scheme => uri?.Scheme;

		public string Host => uri?.Host;

		public string Path => uri?.AbsolutePath;

		public NSNumber Port => uri == null || uri.IsDefaultPort && !text.Contains(":" + uri.Port) ? null : NSNumber.FromInt32(uri.Port);

		public string Query => uri?.Query.TrimStart('?');

		public NSUrl AbsoluteUrl => this;

		public string AbsoluteString => text;

		public override string ToString() => text;

		public override bool Equals(object obj) => obj is NSUrl other && other.text == text;

		public override int GetHashCode() => text.GetHashCode();
	}

	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest(NSUrl url) { Url = url; }

		public NSUrl Url { get; }
	}

	public class NSError : NSObject
	{
		public NSError(NSString domain, nint code, string description = null)
		{
			Code = code;
			Description = description ?? domain + " " + code;
		}

		public nint Code { get; }

		public string Description { get; }
	}

	public enum NSUrlError
	{
		Cancelled = -999,
		CannotConnectToHost = -1004,
		ServerCertificateHasBadDate = -1201
	}

	public enum NSUrlCredentialPersistence
	{
		None,
		ForSession,
		Permanent
	}

	public class NSUrlCredential : NSObject
	{
		public NSUrlCredential(string user, string password, NSUrlCredentialPersistence persistence)
		{
			User = user;
			Password = password;
			Persistence = persistence;
		}

		public string User { get; }

		public string Password { get; }

		public NSUrlCredentialPersistence Persistence { get; }
	}

	public class NSUrlProtectionSpace : NSObject
	{
		public NSUrlProtectionSpace(string host, nint port, string protocol, string realm, string authenticationMethod)
		{
			Host = host;
			Port = port;
			Protocol = protocol;
			Realm = realm;
			AuthenticationMethod = authenticationMethod;
		}

		public string Host { get; }

		public nint Port { get; }

		public string Protocol { get; }

		public string Realm { get; }

		public string AuthenticationMethod { get; }

		public override bool Equals(object obj) => obj is NSUrlProtectionSpace o && (o.Host, o.Port, o.Protocol, o.Realm, o.AuthenticationMethod) == (Host, Port, Protocol, Realm, AuthenticationMethod);

		public override int GetHashCode() => (Host, Port, Protocol, Realm, AuthenticationMethod).GetHashCode();
	}

	// The credentials the app stored (the keychain), kept in a file under the stand-in device's home folder;
	// those for the session only are kept in memory.
	public class NSUrlCredentialStorage : NSObject
	{
		record Entry(string Host, long Port, string Protocol, string Realm, string Method, string User, string Password, NSUrlCredentialPersistence Persistence);

		static readonly List<Entry> sessionEntries = new List<Entry>();

		public static NSUrlCredentialStorage SharedCredentialStorage { get; } = new NSUrlCredentialStorage();

		static string FileName => Path.Combine(NSUserDefaults.HomeFolder, "Library", "Keychains", "credentials.json");

		static List<Entry> Stored() => File.Exists(FileName) ? System.Text.Json.JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(FileName)) : new List<Entry>();

		static void Store(List<Entry> entries)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			File.WriteAllText(FileName, System.Text.Json.JsonSerializer.Serialize(entries));
		}

		static bool Matches(Entry e, NSUrlProtectionSpace s) => e.Host == s.Host && e.Port == s.Port && e.Protocol == s.Protocol && e.Realm == s.Realm && e.Method == s.AuthenticationMethod;

		public NSDictionary AllCredentials
		{
			get
			{
				var all = new NSDictionary();
				lock (sessionEntries)
					foreach (var group in Stored().Concat(sessionEntries).GroupBy(e => new NSUrlProtectionSpace(e.Host, (nint)e.Port, e.Protocol, e.Realm, e.Method)))
					{
						var byUser = new NSDictionary();
						foreach (var e in group)
							byUser.items[new NSString(e.User)] = new NSUrlCredential(e.User, e.Password, e.Persistence);
						all.items[group.Key] = byUser;
					}
				return all;
			}
		}

		public NSDictionary GetCredentials(NSUrlProtectionSpace protectionSpace) => AllCredentials.ObjectForKey(protectionSpace) as NSDictionary;

		public void SetCredential(NSUrlCredential credential, NSUrlProtectionSpace space)
		{
			RemoveCredential(credential, space);
			var entry = new Entry(space.Host, space.Port, space.Protocol, space.Realm, space.AuthenticationMethod, credential.User, credential.Password, credential.Persistence);
			lock (sessionEntries)
			{
				// A credential with persistence None is kept for the session here; iOS does not
				// store it at all.
				if (credential.Persistence == NSUrlCredentialPersistence.ForSession || credential.Persistence == NSUrlCredentialPersistence.None)
					sessionEntries.Add(entry);
				else
					Store(Stored().Append(entry).ToList());
			}
		}

		public void RemoveCredential(NSUrlCredential credential, NSUrlProtectionSpace space)
		{
			lock (sessionEntries)
			{
				sessionEntries.RemoveAll(e => Matches(e, space) && e.User == credential.User);
				var stored = Stored();
				if (stored.RemoveAll(e => Matches(e, space) && e.User == credential.User) > 0)
					Store(stored);
			}
		}
	}

	public class NSUrlAuthenticationChallenge : NSObject
	{
		public NSUrlAuthenticationChallenge(NSUrlProtectionSpace space, nint previousFailureCount)
		{
			ProtectionSpace = space;
			PreviousFailureCount = previousFailureCount;
		}

		public NSUrlProtectionSpace ProtectionSpace { get; }

		public nint PreviousFailureCount { get; }
	}

	public enum NSUrlSessionAuthChallengeDisposition
	{
		UseCredential,
		PerformDefaultHandling,
		CancelAuthenticationChallenge
	}

	public class NSHttpCookie : NSObject
	{
	}
}

namespace Foundation
{
	// The app's preferences, kept in a file under the stand-in device's home folder
	// (the IOS_STANDIN_HOME environment variable, default: the user's home).
	public class NSUserDefaults : NSObject
	{
		readonly string file;
		readonly Dictionary<string, string> values;

		NSUserDefaults(string file)
		{
			this.file = file;
			values = File.Exists(file) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public static string HomeFolder => Environment.GetEnvironmentVariable("IOS_STANDIN_HOME") is { Length: > 0 } home ? home : Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

		// As on a device, the app's home is the device's folder, and its Documents folder is always there.
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void StartDevice()
		{
			Environment.SetEnvironmentVariable("HOME", HomeFolder);
			Directory.CreateDirectory(Path.Combine(HomeFolder, "Documents"));
		}

		static NSUserDefaults standard;

		// Read from its file once, written through on each change.
		public static NSUserDefaults StandardUserDefaults
		{
			get
			{
				lock (typeof(NSUserDefaults))
					return standard ??= new NSUserDefaults(Path.Combine(HomeFolder, "Library", "Preferences", "NSUserDefaults.json"));
			}
		}

		public string StringForKey(string defaultName)
		{
			lock (typeof(NSUserDefaults))
				return values.TryGetValue(defaultName, out var value) ? value : null;
		}

		public void SetString(string value, string defaultName)
		{
			lock (typeof(NSUserDefaults))
			{
				values[defaultName] = value;
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(values));
			}
		}
	}
}
