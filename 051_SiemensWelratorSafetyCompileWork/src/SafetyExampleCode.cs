using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.AddIn.Feature.Generate;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.Properties;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl;

// Siemens.Welrator.Safety.Resources (imported by 049) would hide the imported Properties.Resources here.
using Resources = Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.Properties.Resources;

/// <summary>
/// The add-in code writes these same strings as literals, so changing a value here does not change
/// what that code uses.
/// </summary>
internal static class Constants
{
	internal const string AssemblyName = "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl";

	internal const string TypeName = "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.Properties.Resources";

	internal const string WorkflowFeatureNameResourceId = "WorkflowFeatureName";

	internal const string SafetyCompileWorkflowSupport = "SafetyCompileWorkflowSupport";

	internal const string Args = "Args";

	internal const string Progress = "Progress";

	internal const string ParentMessageCell = "ParentMessageCell";

	internal const string FeedbackContext = "FeedbackContext";

	internal const string SafetyCompileAddInProvider = "SafetyCompileAddInProvider";

	internal const string SafetyCompileAddInIdentifier = "SafetyCompileWorkflowAddIn";

	internal const string SafetyCompileWorkflowItem = "SafetyCompileWorkflowItem";
}
[UsedImplicitly]
[FeatureCodeSnippet(typeof(FeatureCodeSnippet))]
internal class FeatureCodeSnippet : IFeatureCodeSnippet
{
	public IEnumerable<KeyValuePair<string, string>> GetCodeSnippets(Version engineeringVersion, bool developer)
	{
		Version eV = engineeringVersion;
		Version version = new Version(18, 0, 0, 0);
		if (eV.CompareTo(version) >= 0)
		{
			// Each value is looked up from resources at enumeration time and is null if the
			// resource is missing.
			yield return new KeyValuePair<string, string>("SafetyCompileAddInProvider", Resources.SafetyCompileAddInProvider);
			yield return new KeyValuePair<string, string>("SafetyCompileWorkflowAddIn", Resources.SafetyCompileWorkflowAddIn);
			yield return new KeyValuePair<string, string>("SafetyCompileWorkflowSupport", Resources.SafetyCompileWorkflowSupport);
			yield return new KeyValuePair<string, string>("SafetyCompileWorkflowItem", Resources.SafetyCompileWorkflowItem);
		}
	}
}
/// <summary>
/// Stores one value under a fixed name; it is writable, never raises PropertyChanged and has no
/// owner, converter or editor.
/// </summary>
internal class SimplePropertyAdapter<T> : IPropertyAdapter, IServiceProvider
{
	private readonly string m_PropertyName;

	private T m_PropertyValue;

	object IPropertyAdapter.PropertyValue
	{
		get
		{
			return m_PropertyValue;
		}
		set
		{
			// The cast throws InvalidCastException for a value of another type, and null fails
			// when T is a value type.
			m_PropertyValue = (T)value;
		}
	}

	TypeConverter IPropertyAdapter.TypeConverter => null;

	object IPropertyAdapter.TypeEditor => null;

	bool IPropertyAdapter.ReadOnly => false;

	bool IPropertyAdapter.Browsable => true;

	bool IPropertyAdapter.Enable => true;

	string IPropertyAdapter.PropertyName => m_PropertyName;

	object IPropertyAdapter.PropertyOwner => null;

	Type IPropertyAdapter.PropertyType => typeof(T);

	event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
	{
		add
		{
		}
		remove
		{
		}
	}

	public SimplePropertyAdapter(string propertyName, T propertyValue)
	{
		m_PropertyName = propertyName;
		m_PropertyValue = propertyValue;
	}

	void IPropertyAdapter.SetValueWithoutCommand(object value)
	{
		m_PropertyValue = (T)value;
	}

	/// <summary>
	/// Offers no services: every request returns null.
	/// </summary>
	object IServiceProvider.GetService(Type serviceType)
	{
		return null;
	}
}
