using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Resources;

namespace Proxy.Mono.IOS.WebViewControl;

/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCodeAttribute()]
[CompilerGeneratedAttribute()]
internal class strings
{

	private static ResourceManager resourceMan;

	private static System.Globalization.CultureInfo resourceCulture;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal strings() { }

	/// <summary>
	///   Returns the cached ResourceManager instance used by this class.
	/// </summary>
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Overrides the current thread's CurrentUICulture property for all
	///   resource lookups using this strongly typed resource class.
	/// </summary>
	[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
	internal static System.Globalization.CultureInfo Culture
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { }
	}

	/// <summary>
	///   Looks up a localized string similar to Cancel.
	/// </summary>
	internal static string Button_Cancel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to Connect.
	/// </summary>
	internal static string Button_Connect
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to OK.
	/// </summary>
	internal static string Button_OK
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to Credentials Required.
	/// </summary>
	internal static string Caption_AskForCredentials
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to Certificate Trust Error.
	/// </summary>
	internal static string Caption_CertificateTrustError
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to Load Error.
	/// </summary>
	internal static string Caption_LoadError
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to The server “{0}” requires a username and password.
	/// </summary>
	internal static string Message_AskForCredentials_Formatted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to A certificate chain could not be built to a trusted root authority.
	/// </summary>
	internal static string Message_CertificateNotTrusted_Formatted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}

	/// <summary>
	///   Looks up a localized string similar to The server “{0}” certificate trust evaluation failed: {1}.
	/// </summary>
	internal static string Message_CertificateTrustError_Formatted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}
}
