using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.Properties;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
[CompilerGenerated]
internal class Resources
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager
	{
		get
		{
			if (resourceMan == null)
			{
				resourceMan = new ResourceManager("Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.Properties.Resources", typeof(Resources).Assembly);
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture
	{
		get
		{
			return resourceCulture;
		}
		set
		{
			resourceCulture = value;
		}
	}

	internal static string SafetyCompileAddInProvider => ResourceManager.GetString("SafetyCompileAddInProvider", resourceCulture);

	internal static string SafetyCompileWorkflowAddIn => ResourceManager.GetString("SafetyCompileWorkflowAddIn", resourceCulture);

	internal static string SafetyCompileWorkflowItem => ResourceManager.GetString("SafetyCompileWorkflowItem", resourceCulture);

	internal static string SafetyCompileWorkflowSupport => ResourceManager.GetString("SafetyCompileWorkflowSupport", resourceCulture);

	internal static string WorkflowFeatureName => ResourceManager.GetString("WorkflowFeatureName", resourceCulture);

	internal Resources()
	{
	}
}
