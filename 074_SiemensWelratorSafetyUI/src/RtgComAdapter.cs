using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Util.Diagnostics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Browsing;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.UI;

/// <summary>
///     Adapter between a control and a runtime group communication block.
/// </summary>
internal class RtgComAdapter : AbstractAdapter
{
	private readonly INotificationService m_NotificationService;

	private readonly IRuntimegroupLogic m_RtgLogic;

	/// <summary>
	///     Communication block to runtimegroup communication link.
	///     If there is a link between the communication block and the
	///     runtimegroup communication, removing this link also removes
	///     the communication block.
	/// </summary>
	private RemoveLinkOperator m_ComDbRemove;

	/// <summary>
	///     Runtimegroup communication block to runtimegroup communication link.
	///     If there is a link between the communication block and the
	///     runtimegroup communication, removing this link also removes
	///     the runtimegroup communication.
	/// </summary>
	private RemoveLinkOperator m_DbComRemove;

	/// <summary>
	///     Runtimegroup to runtimegroup communication link removal operator.
	/// </summary>
	private RemoveLinkOperator m_RtgComRemove;

	/// <summary>
	///     Runtimegroup to runtimegroup communication link addition operator.
	/// </summary>
	private AddLinkOperator m_RtgComAdd;

	/// <summary>
	///     Deletion operator to track deletion of specific blocks.
	/// </summary>
	private DeletionOperator m_DbDeletion;

	/// <summary>
	///     Operator to forward property changes to control.
	/// </summary>
	private PropertyOperator m_DbName;

	/// <summary>
	///     Current type editor.
	/// </summary>
	private DropDownTypeEditor m_TypeEditor;

	/// <summary>
	///     Current type converter.
	/// </summary>
	private RtgComConverter m_TypeConverter;

	/// <summary>
	///     The f runtimegroup
	/// </summary>
	private readonly IFRuntimegroup m_FRuntimegroup;

	/// <summary>
	///     RtgComAdapter.
	/// </summary>
	/// <param name="control">DataBound control of RtgCom</param>
	/// <param name="fRuntimegroup">F-runtimegroup</param>
	/// <param name="safetyView">The safety view</param>
	/// <exception cref="ArgumentNullException">Thrown when one or more required arguments are null.</exception>
	public RtgComAdapter(Control control, IFRuntimegroup fRuntimegroup, ISafetyView safetyView)
		: base(safetyView)
	{
		// The runtime group is dereferenced by every property getter and by event setup, so a null
		// one is rejected before EventingInit runs.
		if (fRuntimegroup == null)
		{
			throw new ArgumentNullException("fRuntimegroup");
		}
		if (safetyView == null)
		{
			throw new ArgumentNullException("safetyView");
		}
		// A null control is accepted here; only the runtime group and the safety view are checked.
		Control = control;
		m_FRuntimegroup = fRuntimegroup;
		m_RtgLogic = safetyView.RuntimegroupLogic;
		m_NotificationService = safetyView.NotificationService;
		m_TypeConverter = null;
		m_TypeEditor = null;
		// Operators must exist before the first state update so later link and name changes reach
		// the control.
		EventingInit();
		ControlStateUpdate();
	}

	private IBlocksFinder BlocksFinder { get { return m_RtgLogic.BlocksFinder; } }

	private IFRuntimegroup FRuntimegroup
	{
		get
		{
			return m_FRuntimegroup;
		}
	}

	private IRuntimegroupInfo FRtgInfo
	{
		get
		{
			// An invalid runtime group yields null, and RtgCore then yields null too, so
			// EventingInit skips the runtime group links.
			if (FRuntimegroup.IsValid)
			{
				return FRuntimegroup.ExtractEncapsulatedCoreObject().GetAttributeSet<IRuntimegroupInfo>();
			}
			return null;
		}
	}

	private ICoreObject CommunicationBlock
	{
		get
		{
			// Each step of the chain is checked in turn, so a group without communication, or a
			// communication without a block, gives null instead of throwing.
			if (FRuntimegroup.IsValid && FRuntimegroup.HasCommunication && FRuntimegroup.Communication.HasCommunicationBlock)
			{
				return FRuntimegroup.Communication.CommunicationBlock.ExtractEncapsulatedCoreObject();
			}
			return null;
		}
	}

	private ICoreObject RuntimegroupCommunicationCoreObject
	{
		get
		{
			if (FRuntimegroup.IsValid && FRuntimegroup.HasCommunication)
			{
				return FRuntimegroup.Communication.ExtractEncapsulatedCoreObject();
			}
			return null;
		}
	}

	private ICoreObject RtgCore
	{
		get
		{
			if (FRtgInfo != null)
			{
				return FRtgInfo.CoreObject;
			}
			return null;
		}
	}

	/// <summary>
	///     Is called LAST in the Dispose method. This method should
	///     release any unmanaged resources. If finalizers are used,
	///     then a consistency check has to be performed here, for
	///     instance whether all event operators have been disposed.
	///     <example>
	///         Sample code how to check whether all event operators
	///         have been disposed:
	///         <code>
	///			if( m_CoreLinkDisposed || m_PropertyEventDisposed )
	///			{
	///				throw new EventOperatorNotDisposedException( DiagnosticLevel.Internal );
	///			}
	/// 		</code>
	///     </example>
	/// </summary>
	protected override void DisposingEvents()
	{
		if (m_DbName != null)
		{
			m_DbName.Changed -= OnDbNameChanged;
			m_DbName.Dispose();
			m_DbName = null;
		}
		if (m_DbDeletion != null)
		{
			m_DbDeletion.ObjectDeleted -= OnDbDeleted;
			m_DbDeletion.Dispose();
			m_DbDeletion = null;
		}
		if (m_RtgComAdd != null)
		{
			m_RtgComAdd.CoreLinkChanged -= OnRtgComAdded;
			m_RtgComAdd.Dispose();
			m_RtgComAdd = null;
		}
		if (m_ComDbRemove != null)
		{
			m_ComDbRemove.CoreLinkChanged -= OnComDbRemoved;
			m_ComDbRemove.Dispose();
			m_ComDbRemove = null;
		}
		if (m_DbComRemove != null)
		{
			m_DbComRemove.CoreLinkChanged -= OnDbComRemoved;
			m_DbComRemove.Dispose();
			m_DbComRemove = null;
		}
		if (m_RtgComRemove != null)
		{
			m_RtgComRemove.CoreLinkChanged -= OnRtgComRemoved;
			m_RtgComRemove.Dispose();
			m_RtgComRemove = null;
		}
	}

	/// <summary>
	///     Updates events
	/// </summary>
	private void EventingUpdate()
	{
		// Operators are bound to specific core objects, so after a link change they are rebuilt
		// from scratch against the objects now reachable; disposing first avoids double
		// subscriptions.
		DisposingEvents();
		EventingInit();
	}

	/// <summary>
	///     Called when a runtimegroup communication block added
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	private void OnRtgComAdded(object sender, EventArgs e)
	{
		UpdateAfterPropertyOperatorChanging();
	}

	/// <summary>
	///     Called when a runtimegroup communication block removed
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	private void OnRtgComRemoved(object sender, EventArgs e)
	{
		UpdateAfterPropertyOperatorChanging();
	}

	/// <summary>
	///     Called when a runtimegroup communication disconnected from a block
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	private void OnComDbRemoved(object sender, EventArgs e)
	{
		UpdateAfterPropertyOperatorChanging();
	}

	/// <summary>
	///     Called when a runtimegroup communication block disconnected from a runtimegroup communication
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	private void OnDbComRemoved(object sender, EventArgs e)
	{
		UpdateAfterPropertyOperatorChanging();
	}

	/// <summary>
	///     Called when the communication block deleted.
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	private void OnDbDeleted(object sender, EventArgs e)
	{
		UpdateAfterPropertyOperatorChanging();
	}

	/// <summary>
	///     Called when the property name of specified block changed
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Event args</param>
	private void OnDbNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
	{
		OnPropertyChanged(sender, e);
	}

	/// <summary>
	///     Gets the type of the bound to property.
	///     Called after CreatePropertyAdapter to query
	///     the type, which is handed over to EvalValidator.CreatePropertyValidator
	///     and CreateTypeConverter.
	///     Should not return null. Devices need Type.
	///     <EXAMPLE>
	///     return typeof( Boolean );
	///     </EXAMPLE>
	/// </summary>
	/// <value>The type of the property</value>
	public override Type PropertyType
	{
		get
		{
			return typeof(ICoreObject);
		}
	}

	/// <summary>
	///     Gets the name of the property.
	///     Called for logging.
	///     <EXAMPLE>
	///     return "ConversionConst";
	///     </EXAMPLE>
	/// </summary>
	/// <value>The name of the property</value>
	public override string PropertyName
	{
		get
		{
			return "RtgCom";
		}
	}

	/// <summary>
	///     Gets or sets the value of the property.
	/// </summary>
	/// <value>The value of the property</value>
	public override object PropertyValue
	{
		get
		{
			// When no block is attached the getter returns a display string rather than null, so
			// the value is not always an ICoreObject.
			if (!IsAvailable(CommunicationBlock))
			{
				return "(Select NoneNode)";
			}
			return CommunicationBlock;
		}
		set
		{
			// Compares the new selection with the current block to choose add, remove or change.
			// Example: no block plus a picked block gives add; a block plus the none entry gives
			// remove; equal values run no command.
			ICoreObject val = PrepareInputValue(value);
			// The current block is normalised through IsAvailable, so a deleted but still linked
			// block counts as absent and a new selection becomes an add.
			ICoreObject val2 = PrepareLastValue(CommunicationBlock);
			if (val2 == null && val != null)
			{
				CommandAdd(val);
			}
			else if (val2 != null && val == null)
			{
				CommandRemove();
			}
			else if (val != null && val2 != null && val != val2)
			{
				CommandChange(val);
			}
		}
	}

	/// <summary>
	///     refer to ITypeDescriptorContext TypeEditor
	/// </summary>
	public override object TypeEditor
	{
		get
		{
			if (m_TypeEditor == null)
			{
				m_TypeEditor = new DropDownTypeEditor(this)
				{
					HasBlockRemoveBrowsable = true
				};
			}
			return m_TypeEditor;
		}
	}

	/// <summary>
	///     refer to ITypeDescriptorContext TypeConverter
	/// </summary>
	public override TypeConverter TypeConverter
	{
		get
		{
			if (m_TypeConverter == null)
			{
				m_TypeConverter = new RtgComConverter();
			}
			return m_TypeConverter;
		}
	}

	/// <summary>
	///     Implements the <see cref="M:System.IServiceProvider.GetService">IServiceProvider.GetService</see> method.
	/// </summary>
	/// <param name="serviceType">An object that specifies the type of service object to get.</param>
	/// <returns>Returns requested service.</returns>
	public override object GetService(Type serviceType)
	{
		if (serviceType == typeof(IPropertyAdapter))
		{
			return this;
		}
		if (serviceType == typeof(IPropertyValidateValue))
		{
			return this;
		}
		if (serviceType == typeof(IDisposable))
		{
			return this;
		}
		return null;
	}

	/// <summary>
	///     Determines whether the specified input value is valid.
	/// </summary>
	/// <param name="inputValue">The input value.</param>
	/// <param name="typeContext">The type context.</param>
	/// <param name="cultureInfo">The culture info.</param>
	/// <param name="errorInfo">The error info.</param>
	/// <returns>
	///     <c>true</c> if the specified input value is valid; otherwise, <c>false</c>.
	/// </returns>
	public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
	{
		// Every input is accepted; the command run by the setter receives RequiresInputValidation
		// set to false.
		return true;
	}

	private IEnumerable<IBrowsable> ConvertToBrowsableCollection(IList<IFSharedDataBlock> list)
	{
		return list.Select((IFSharedDataBlock t) => t.ExtractEncapsulatedCoreObject()).OfType<IBrowsable>();
	}

	/// <summary>
	///     Is called when the root collection for a Browsable
	///     Type Editor is expected. This can also be called
	///     often with HasRootCollection set to false.
	///     Should return a IBrowsableList.
	/// </summary>
	/// <returns>An IBrowsableList.</returns>
	public override IEnumerable<IBrowsable> GetRootCollection()
	{
		// The drop-down list holds only the blocks that the blocks finder reports as valid for
		// this CPU and runtime group.
		return ConvertToBrowsableCollection(BlocksFinder.FindAllValidCommunicationBlocks(FCpu, FRuntimegroup));
	}

	/// <summary>
	///     Prepares the input value.
	/// </summary>
	/// <param name="val">The value that was given as a new input value</param>
	/// <returns>The input value as a ICoreObject.</returns>
	private ICoreObject PrepareInputValue(object val)
	{
		ICoreObject coreObject = val as ICoreObject;
		if (coreObject == null)
		{
			return null;
		}
		// A selection that resolves to a CPU object is treated like the none entry, so choosing it
		// removes the block instead of adding one.
		if (FailsafeCoreObjectFactory.TryCreate<ICpuBase>(coreObject, out var _))
		{
			return null;
		}
		return coreObject;
	}

	/// <summary>
	///     Prepares the last value.
	/// </summary>
	/// <param name="val">The value, that is represented by the property.</param>
	/// <returns>The UI value, as a ICoreObject.</returns>
	private ICoreObject PrepareLastValue(object val)
	{
		ICoreObject coreObject = val as ICoreObject;
		if (!IsAvailable(coreObject))
		{
			return null;
		}
		return coreObject;
	}

	private void CommandChange(ICoreObject co)
	{
		// The chosen core object is mapped to its business-logic data block; if that is not an
		// IDataBlock, the DataBlock argument is left out.
		CreateAndExecuteCommand("S7FP.ChangeCommunicationBlock", IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(co) as IDataBlock);
	}

	private void CommandAdd(ICoreObject co)
	{
		CreateAndExecuteCommand("S7FP.AddCommunicationBlock", IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(co) as IDataBlock);
	}

	private void CommandRemove()
	{
		CreateAndExecuteCommand("S7FP.RemoveCommunicationBlock");
	}

	private void CreateAndExecuteCommand(string commandId, IDataBlock dataBlock = null)
	{
		ICommand command = SafetyView.CommandProcessor.CreateCommand(commandId);
		if (dataBlock != null)
		{
			command.Arguments["DataBlock"] = dataBlock;
		}
		// Every communication-block command carries the runtime group info and CPU, and marks the
		// input as already validated.
		command.Arguments["RuntimegroupInfo"] = FRtgInfo;
		command.Arguments["ControllerTarget"] = SafetyView.Cpu;
		command.Arguments["RequiresInputValidation"] = false;
		SafetyView.CommandProcessor.Execute(command);
	}

	private void ControlStateUpdate()
	{
		EnableUpdate();
	}

	private void EnableUpdate()
	{
		bool enable = false;
		if (IsValid(FCpu))
		{
			// The field is enabled only for a valid CPU of classic type; otherwise it stays
			// disabled.
			enable = FCpu.TypeInformation.IsClassic;
		}
		Enable = enable;
	}

	/// <summary>
	///     Revalidates the property in the container by setting
	///     the property again.
	/// </summary>
	public override void Revalidate()
	{
		ControlStateUpdate();
		OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
	}

	/// <summary>
	///     Initializes operators
	/// </summary>
	private void EventingInit()
	{
		// Links are watched at three levels: runtime group to communication, communication to
		// block, and block to communication. A change at any level rebuilds all operators.
		ICoreObject rtgCore = RtgCore;
		if (IsAvailable(rtgCore))
		{
			m_RtgComRemove = new RemoveLinkOperator(rtgCore, RuntimegroupInfo.RuntimegroupInfoToRuntimegroupCommunicationInfo, m_NotificationService, includeTrefs: true);
			m_RtgComRemove.CoreLinkChanged += OnRtgComRemoved;
			m_RtgComAdd = new AddLinkOperator(rtgCore, RuntimegroupInfo.RuntimegroupInfoToRuntimegroupCommunicationInfo, m_NotificationService, includeTrefs: true);
			m_RtgComAdd.CoreLinkChanged += OnRtgComAdded;
		}
		// The local is reused for the communication object and then the block; each level is wired
		// only when its object is available.
		rtgCore = RuntimegroupCommunicationCoreObject;
		if (IsAvailable(rtgCore))
		{
			m_ComDbRemove = new RemoveLinkOperator(rtgCore, RuntimegroupCommunicationInfo.RuntimegroupCommunicationInfoToSafetyCommunicationDataBlock, m_NotificationService, includeTrefs: true);
			m_ComDbRemove.CoreLinkChanged += OnComDbRemoved;
		}
		rtgCore = CommunicationBlock;
		if (IsAvailable(rtgCore))
		{
			m_DbComRemove = new RemoveLinkOperator(rtgCore, RuntimegroupCommunicationInfo.InRelations.SafetyCommunicationDataBlockToRuntimegroupCommunicationInfo, m_NotificationService, includeTrefs: true);
			m_DbComRemove.CoreLinkChanged += OnDbComRemoved;
			m_DbDeletion = new DeletionOperator(rtgCore, m_NotificationService);
			m_DbDeletion.ObjectDeleted += OnDbDeleted;
			// The block's Name attribute is forwarded so renaming the block refreshes the
			// displayed value without rebuilding operators.
			string propertyName = typeof(ICoreAttributes).FullName + ".Name";
			m_DbName = new PropertyOperator(rtgCore, propertyName);
			m_DbName.StartForwardingPropertyEvents();
			m_DbName.Changed += OnDbNameChanged;
		}
	}

	/// <summary>
	///     Eventing update and all property update event
	/// </summary>
	private void UpdateAfterPropertyOperatorChanging()
	{
		EventingUpdate();
		// Operators are rebuilt before change notification so that bindings re-reading the value
		// see the operators for the new block.
		OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
	}
}
