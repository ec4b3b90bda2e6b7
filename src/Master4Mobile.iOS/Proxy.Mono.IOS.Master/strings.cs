using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Proxy.Mono.IOS.Master;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal class strings
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (resourceMan == null)
			{
				ResourceManager resourceManager = new ResourceManager("Master4Mobile.iOS.strings", typeof(strings).Assembly);
				resourceMan = resourceManager;
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			resourceCulture = value;
		}
	}

	internal static string Button_NO
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Button_NO", resourceCulture);
		}
	}

	internal static string Button_OK
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Button_OK", resourceCulture);
		}
	}

	internal static string Button_YES
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Button_YES", resourceCulture);
		}
	}

	internal static string Caption_Error
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Caption_Error", resourceCulture);
		}
	}

	internal static string Message_ErrorCode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_ErrorCode", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_InvalidPort
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_InvalidPort", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_InvalidWebConsoleURL
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_InvalidWebConsoleURL", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_MissingGatewayAddress
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_MissingGatewayAddress", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_MissingGatewayProtocol
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_MissingGatewayProtocol", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_MissingHostOrSession
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_MissingHostOrSession", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_MissingWebConsoleAddress
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_MissingWebConsoleAddress", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_UDPProtocolNOTSupported
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_UDPProtocolNOTSupported", resourceCulture);
		}
	}

	internal static string Message_InvalidURL_UnsupportedProtocol_Formatted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidURL_UnsupportedProtocol_Formatted", resourceCulture);
		}
	}

	internal static string Message_InvalidWebConsole_AccessError_Formatted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidWebConsole_AccessError_Formatted", resourceCulture);
		}
	}

	internal static string Message_InvalidWebConsole_NotAWebConsole
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_InvalidWebConsole_NotAWebConsole", resourceCulture);
		}
	}

	internal static string Message_NonFatalError_InputControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_NonFatalError_InputControl", resourceCulture);
		}
	}

	internal static string Message_ValidatingWebConsole
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_ValidatingWebConsole", resourceCulture);
		}
	}

	internal static string Message_WebConsoleEntryUrlExists
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_WebConsoleEntryUrlExists", resourceCulture);
		}
	}

	internal static string Message_WebConsoleUrlError_Formatted
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("Message_WebConsoleUrlError_Formatted", resourceCulture);
		}
	}

	internal static string ProgramName
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ResourceManager.GetString("ProgramName", resourceCulture);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal strings()
	{
	}
}
