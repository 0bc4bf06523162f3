/*
 * Builds the objects a workflow add-in host uses to run a safety compile for one PLC. The execute
 * factory hands out a SafetyCompileContext, which holds the working context, a log context and the
 * progress service, and answers service and property lookups. Its "Args" property builds a new
 * SafetyCompileWorkflowArgs carrying the PLC name on every read. The feature-instance factory
 * wraps data from the platform's workflow feature factory into SafetyCompileFeatureInstanceData.
 * SafetyCompileSupportManager forwards execute, rollback and item queries to its base class using
 * fixed support and item names, while both browsable types inherit SafetyCompileBrowsableBase,
 * which routes GetService to their OnGetService.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Automation.Openness.AddIn.Feature;
using Siemens.Automation.Openness.AddIn.Feature.Workflow;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Enums;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Helper;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.AddInInvoke;

/// <summary>
/// Factory for execution contexts and support managers sharing one working context; after Dispose
/// clears it, CreateExecutionContext throws an argument exception from the SafetyCompileContext
/// constructor.
/// </summary>
[UsedImplicitly]
internal sealed class SafetyCompileAddInExecuteFactoryDlc : ISafetyCompileAddInExecuteFactoryDlc, IDisposable
{
	private IWorkingContext m_WorkingContext;

	public SafetyCompileAddInExecuteFactoryDlc(IWorkingContext workingContext)
	{
		m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
	}

	public IBrowsable CreateExecutionContext(IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IProgress progress, string plcName)
	{
		return new SafetyCompileContext(m_WorkingContext, feedbackContext, parentMessageCell, progress, plcName);
	}

	/// <summary>
	/// Returns true only when construction succeeds and the base reports an execution context
	/// available; a WorkflowException gives null and false, and other exceptions propagate. When
	/// availability alone is false, the out value is still a live manager the caller owns and
	/// should dispose.
	/// </summary>
	public bool TryCreateAddInManagerForSafetyCompile(out ISafetyCompileSupportManager manager)
	{
		try
		{
			manager = new SafetyCompileSupportManager(m_WorkingContext);
			return manager.IsSafetyCompileExecutionContextAvailable;
		}
		catch (WorkflowException)
		{
			manager = null;
			return false;
		}
	}

	void IDisposable.Dispose()
	{
		m_WorkingContext = null;
	}
}
/// <summary>
/// Execution context handed to the workflow: validates its inputs once, then serves the log
/// context, progress and PLC arguments through GetService and the property indexer.
/// </summary>
[UsedImplicitly]
internal class SafetyCompileContext : SafetyCompileBrowsableBase, IPropertyContainer
{
	private readonly IPropertyAdapter m_Progress;

	private readonly IProgress m_ProgressService;

	private readonly ILogContext m_LogContext;

	private string m_PlcName;

	/// <summary>
	/// A new SafetyCompileWorkflowArgs is built on each read, so callers never share an instance
	/// and nothing set on it is kept.
	/// </summary>
	public SafetyCompileWorkflowArgs Args => new SafetyCompileWorkflowArgs(m_WorkingContext, m_PlcName);

	/// <summary>
	/// These names match the keys the indexer answers; a new array is returned on each read.
	/// </summary>
	public IList<string> Properties => new string[] { "Args", "Progress" };

	/// <summary>
	/// Both accessors discard the handler, so subscribers are never notified.
	/// </summary>
	event EventHandler IPropertyContainer.ObjectChanged
	{
		add
		{
		}
		remove
		{
		}
	}

	internal SafetyCompileContext(IWorkingContext workingContext, IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IProgress progress, string plcName)
	{
		if (feedbackContext == null)
		{
			throw new ArgumentNullException("feedbackContext");
		}
		if (string.IsNullOrEmpty(plcName))
		{
			throw new ArgumentException("'plcName' cannot be null or empty.", "plcName");
		}
		m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
		// Progress is held twice: the adapter answers the "Progress" indexer key, the raw
		// reference answers GetService.
		m_Progress = new SimplePropertyAdapter<IProgress>("Progress", progress);
		m_ProgressService = progress;
		m_PlcName = plcName;
		// The log context is created once here; unlike the other inputs, parentMessageCell is not
		// checked for null.
		m_LogContext = LogContextFactory.Create(feedbackContext, parentMessageCell);
	}

	/// <summary>
	/// The context answers for itself on the browsing, id and working-context-provider interfaces;
	/// any other type, such as IServiceProvider, returns null.
	/// </summary>
	protected override object OnGetService(Type serviceType)
	{
		if (serviceType == null)
		{
			throw new ArgumentNullException("serviceType");
		}
		if (serviceType == typeof(IBrowsable))
		{
			return this;
		}
		if (serviceType == typeof(IBrowsableTypeInfo))
		{
			return this;
		}
		if (serviceType == typeof(IStrongCommonObjectIdSupport))
		{
			return this;
		}
		// Returns the IProgress itself, not the property adapter that wraps it.
		if (serviceType == typeof(IProgress))
		{
			return m_ProgressService;
		}
		if (serviceType == typeof(IWorkingContextProvider))
		{
			return this;
		}
		if (serviceType == typeof(ILogContext))
		{
			return m_LogContext;
		}
		return null;
	}

	/// <summary>
	/// "Progress" returns the same adapter each time, "Args" wraps a freshly built args object, and
	/// any other name, including null, gives null.
	/// </summary>
	public IPropertyAdapter this[string name]
	{
		get
		{
			return name switch
			{
				"Progress" => m_Progress, 
				"Args" => new SimplePropertyAdapter<SafetyCompileWorkflowArgs>("Args", Args), 
				_ => null, 
			};
		}
	}
}
/// <summary>
/// Registers the provider under "SafetyCompileWorkflowAddIn", declares one workflow feature and
/// requires default add-in support; the working context is not checked for null, so CreateInstance
/// would fail on first use without it.
/// </summary>
[UsedImplicitly]
internal class SafetyCompileFeatureInstanceDataFactoryDlc : FeatureIdentifier, IFeatureInstanceDataFactory, IFeatureProviderData, IWorkflowDefaultAddInSupportProvider
{
	private readonly IWorkingContext m_WorkingContext;

	MultilingualText IFeatureProviderData.ProviderName => "SafetyCompileWorkflowAddIn";

	IEnumerable<Feature> IFeatureProviderData.SupportedFeatures
	{
		get
		{
			yield return new Feature(FeatureType.Workflow, MultilingualTextFactory.CreateResourceBased("WorkflowFeatureName", "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl", "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.Properties.Resources"));
		}
	}

	bool IWorkflowDefaultAddInSupportProvider.DefaultAddInSupportRequired => true;

	internal SafetyCompileFeatureInstanceDataFactoryDlc(IWorkingContext workingContext)
		: base("SafetyCompileWorkflowAddIn")
	{
		m_WorkingContext = workingContext;
	}

	/// <summary>
	/// Resolves the platform's workflow feature factory, lets it create the instance data, then
	/// copies its add-in, display name and identifier into SafetyCompileFeatureInstanceData, which
	/// also supplies IWorkflowDetails with the resource-based workflow name.
	/// </summary>
	IFeatureInstanceData IFeatureInstanceDataFactory.CreateInstance(IDocument document, byte[] packageHash)
	{
		IWorkflowFeatureInstanceData workflowFeatureInstanceData = m_WorkingContext.DlcResolver.Get<IWorkflowFeatureInstanceFactory>().CreateWorkflowFeatureInstanceData(document, packageHash);
		IWorkflowAddIn workflowAddIn = workflowFeatureInstanceData.WorkflowAddIn;
		string addInDisplayName = ((IFeatureInstanceData)workflowFeatureInstanceData).AddInDisplayName;
		string addInIdentifier = ((IFeatureInstanceData)workflowFeatureInstanceData).AddInIdentifier;
		return new SafetyCompileFeatureInstanceData(addInDisplayName, addInIdentifier, workflowAddIn);
	}
}
/// <summary>
/// Holds the values copied by the factory unchanged; only the workflow name is looked up from
/// resources, on every read.
/// </summary>
internal class SafetyCompileFeatureInstanceData : IWorkflowFeatureInstanceData, IFeatureInstanceData, IWorkflowDetails
{
	private readonly string m_DisplayName;

	private readonly string m_Identifier;

	public IWorkflowAddIn WorkflowAddIn { get; }

	string IFeatureInstanceData.AddInIdentifier => m_Identifier;

	string IFeatureInstanceData.AddInDisplayName => m_DisplayName;

	MultilingualText IWorkflowDetails.WorkflowName => MultilingualTextFactory.CreateResourceBased("WorkflowFeatureName", "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl", "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.Properties.Resources");

	internal SafetyCompileFeatureInstanceData(string displayName, string identifier, IWorkflowAddIn caxAddIn)
	{
		m_DisplayName = displayName;
		m_Identifier = identifier;
		WorkflowAddIn = caxAddIn;
	}
}
/// <summary>
/// Shared browsable behaviour: unused browsing members return empty results or throw
/// NotSupportedException, and GetService is delegated to each subclass's OnGetService.
/// </summary>
public abstract class SafetyCompileBrowsableBase : IBrowsable, IBrowsableTypeInfo, IServiceProvider, IWorkingContextProvider, IStrongCommonObjectIdSupport
{
	/// <summary>
	/// Set by derived constructors; the base never assigns it and exposes it through
	/// IWorkingContextProvider.
	/// </summary>
	internal IWorkingContext m_WorkingContext;

	IWorkingContext IWorkingContextProvider.WorkingContext => m_WorkingContext;

	public bool IsLink => throw new NotSupportedException();

	public bool IsDeleted => false;

	public bool SupportsMultiRelationQuery => throw new NotSupportedException();

	/// <summary>
	/// Uses the runtime type, so each subclass reports its own full name.
	/// </summary>
	public string TypeName => GetType().FullName;

	public string ResolverDlcId => "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.SafetyCompileAddInExecuteFactoryDlc";

	public IBrowsableTypeInfo GetBrowsableType()
	{
		return this;
	}

	/// <summary>
	/// Accepts exactly one relation name and only an empty or null one: a single "" gives an empty
	/// collection, two names throw ArgumentException, a null array throws ArgumentNullException,
	/// and any non-empty name throws NotSupportedException. Filter, sorter and preload attributes
	/// are ignored.
	/// </summary>
	public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
	{
		if (relationNames == null)
		{
			throw new ArgumentNullException("relationNames");
		}
		if (relationNames.Length != 1)
		{
			throw new ArgumentException("Multi relation query is not supported.", "relationNames");
		}
		if (string.IsNullOrEmpty(relationNames[0]))
		{
			return new BrowsableCollection(collectionBehavior);
		}
		throw new NotSupportedException("The relation name '" + relationNames[0] + "' is not supported.");
	}

	public IBrowsableTypeInfo[] GetBaseTypes()
	{
		return new IBrowsableTypeInfo[0];
	}

	public string GetNameOfNameAttribute()
	{
		return string.Empty;
	}

	public MultiLanguageString GetLocalizedTypeName(bool plural)
	{
		throw new NotSupportedException();
	}

	public MultiLanguageString GetLocalizedAttributeName(string attributeName)
	{
		throw new NotSupportedException();
	}

	public ImageResource GetIcon()
	{
		throw new NotSupportedException();
	}

	object IServiceProvider.GetService(Type serviceType)
	{
		return OnGetService(serviceType);
	}

	/// <summary>
	/// Writes the object's text followed by a fixed suffix as one string; a null object writes only
	/// the suffix, since null concatenates as empty. It always returns null.
	/// </summary>
	public object WriteId(object commonObject, ICommonObjectIdWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteString(commonObject?.ToString() + "Siemens.Welrator.Safety.CompileWorkflowAddIn.Impl.SafetyCompileWorkflowArgs");
		return null;
	}

	public object WriteRelativeId(object commonObject, ICommonObjectIdWriter writer, object baseObject)
	{
		throw new NotSupportedException("BLMO does not support relative CommonObjectIds.");
	}

	protected abstract object OnGetService(Type serviceType);
}
/// <summary>
/// Browsable argument object carrying the PLC name as its only property; GetService answers only
/// for the browsing and id interfaces.
/// </summary>
[UsedImplicitly]
internal class SafetyCompileWorkflowArgs : SafetyCompileBrowsableBase, IPropertyContainer
{
	private string m_PlcName;

	public IList<string> Properties => new string[] { "PlcName" };

	event EventHandler IPropertyContainer.ObjectChanged
	{
		add
		{
		}
		remove
		{
		}
	}

	/// <summary>
	/// No null checks here; the only shown creator, SafetyCompileContext.Args, passes its already
	/// validated name.
	/// </summary>
	public SafetyCompileWorkflowArgs(IWorkingContext workingContext, string plcName)
	{
		m_WorkingContext = workingContext;
		m_PlcName = plcName;
	}

	protected override object OnGetService(Type serviceType)
	{
		if (serviceType == null)
		{
			throw new ArgumentNullException("serviceType");
		}
		if (serviceType == typeof(IBrowsable))
		{
			return this;
		}
		if (serviceType == typeof(IBrowsableTypeInfo))
		{
			return this;
		}
		if (serviceType == typeof(IStrongCommonObjectIdSupport))
		{
			return this;
		}
		return null;
	}

	public IPropertyAdapter this[string name]
	{
		get
		{
			// A new adapter is built on each read, so setting its value never changes m_PlcName.
			if (name == "PlcName")
			{
				return new SimplePropertyAdapter<string>("PlcName", m_PlcName);
			}
			return null;
		}
	}
}
/// <summary>
/// Thin wrapper over the base manager; the fixed strings select the support entry and the work
/// item.
/// </summary>
[UsedImplicitly]
internal sealed class SafetyCompileSupportManager : SafetyCompileAddInManagerBase<SafetyCompileFeatureInstanceData>, ISafetyCompileSupportManager, IDisposable
{
	public bool IsSafetyCompileExecutionContextAvailable => base.IsExecutionContextAvailable;

	public SafetyCompileSupportManager(IWorkingContext workingContext)
		: base(workingContext, "SafetyCompileWorkflowSupport")
	{
	}

	/// <summary>
	/// The explicit IDisposable.Dispose forwards to the base class's Dispose.
	/// </summary>
	void IDisposable.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// Passes the inputs, F-CPU and feedback through unchanged with the fixed work-item name.
	/// </summary>
	public AddInExecutionState ExecuteSafetyCompileWorkItem(IEnumerable<IBrowsable> inputBrowsables, IFCpu fCpu, ICompileFeedback compileFeedback)
	{
		return ExecuteWorkflowItem(inputBrowsables, "SafetyCompileWorkflowItem", fCpu, compileFeedback);
	}

	public void RollbackSafetyCompileWorkItem(IEnumerable<IBrowsable> inputBrowsables)
	{
		RollbackWorkflowItem(inputBrowsables, "SafetyCompileWorkflowItem");
	}

	public string SafetyCompileWorkflowItem()
	{
		return WorkflowItem();
	}
}
