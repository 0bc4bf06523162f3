using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Util.Diagnostics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TextBox = Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.Safety.UI;

/// <summary>
///     Adapter between a control and a runtimegroup system information.
/// </summary>
internal class RtgSysinfoAdapter : AbstractAdapter
{
	/// <summary>
	/// Tracks the name of the runtime group's CONTROL1 instance block and changes that name through
	/// a command.
	/// </summary>
	private readonly INotificationService m_NotificationService;
	private readonly IFRuntimegroup m_FRuntimegroup;

	/// <summary>
	///     Operator for forwarding the runtimegroups sysinfo name property changed
	///     events to the control.
	/// </summary>
	private PropertyOperator m_RtgSysinfoName;

	/// <summary>
	///     Deletion operator for the runtimegroups sysinfo
	///     Notifies the adapter whenever the runtimegroups sysinfo is deleted
	/// </summary>
	private DeletionOperator m_RtgSysinfoDeletion;

	/// <summary>
	///     AddLinkOperator for tracking runtimegroup to Control1Idb connection.
	///     Useful to keep the adapter update when core is created after selecting (None) in DetailsView
	/// </summary>
	private AddLinkOperator m_RtgRtgSysinfo;

	/// <summary>
	///     RtgSysinfoAdapter constructor
	/// </summary>
	/// <param name="control">The UI control that is databound to the property.</param>
	/// <param name="fRuntimegroup">FRuntimegroup</param>
	/// <param name="safetyView">The safety view</param>
	public RtgSysinfoAdapter(Control control, IFRuntimegroup fRuntimegroup, ISafetyView safetyView)
		: base(safetyView)
	{
		Control = control;
		m_NotificationService = safetyView.NotificationService;
		m_FRuntimegroup = fRuntimegroup;
		EventingInit();
		ControlStateUpdate();
	}

	/// <summary>
	///     Gets the runtimegrop
	/// </summary>
	private IFRuntimegroup FRuntimegroup
	{
		get
		{
			return m_FRuntimegroup;
		}
	}

	/// <summary>
	///     Eventing initialization
	/// </summary>
	private void EventingInit()
	{
		if (IsAvailable(RtgSysinfoCoreObject))
		{
			string propertyName = typeof(ICoreAttributes).FullName + ".Name";
			m_RtgSysinfoName = new PropertyOperator(RtgSysinfoCoreObject, propertyName);
			m_RtgSysinfoName.StartForwardingPropertyEvents();
			m_RtgSysinfoName.Changed += OnRtgSysinfoNameChanged;
		}
		if (IsAvailable(RtgSysinfoCoreObject))
		{
			m_RtgSysinfoDeletion = new DeletionOperator(RtgSysinfoCoreObject, m_NotificationService);
			m_RtgSysinfoDeletion.ObjectDeleted += OnRtgSysinfoDeleted;
		}
		// The link operator passes includeTrefs false: a CONTROL1 link that only points to a temporary
		// reference raises no update.
		if (m_FRuntimegroup.IsValid)
		{
			m_RtgRtgSysinfo = new AddLinkOperator(m_FRuntimegroup.ExtractEncapsulatedCoreObject(), RuntimegroupInfo.RuntimegroupInfoToControl1Idb, m_NotificationService, includeTrefs: false);
			m_RtgRtgSysinfo.CoreLinkChanged += OnRtgRtgSysinfo;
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
		if (m_RtgSysinfoName != null)
		{
			m_RtgSysinfoName.Changed -= OnRtgSysinfoNameChanged;
			m_RtgSysinfoName.Dispose();
			m_RtgSysinfoName = null;
		}
		if (m_RtgSysinfoDeletion != null)
		{
			m_RtgSysinfoDeletion.ObjectDeleted -= OnRtgSysinfoDeleted;
			m_RtgSysinfoDeletion.Dispose();
			m_RtgSysinfoDeletion = null;
		}
		if (m_RtgRtgSysinfo != null)
		{
			m_RtgRtgSysinfo.CoreLinkChanged -= OnRtgRtgSysinfo;
			m_RtgRtgSysinfo.Dispose();
			m_RtgRtgSysinfo = null;
		}
	}

	/// <summary>
	///     Updates events
	/// </summary>
	private void EventingUpdate()
	{
		DisposingEvents();
		EventingInit();
	}

	/// <summary>
	///     Executed when the property name of specified runtimegroup system information changed
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Event args</param>
	private void OnRtgSysinfoNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
	{
		OnPropertyChanged(this, e);
	}

	/// <summary>
	///     Called when the runtimegroup system information block deleted event is raised
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	private void OnRtgSysinfoDeleted(object sender, EventArgs e)
	{
		// After deletion the operators hold a deleted object, so they are rebuilt before state and
		// value are refreshed.
		EventingUpdate();
		ControlStateUpdate();
		OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
	}

	/// <summary>
	///     Called when RtgSysinfoBlock connection added or removed.
	///     Eventing update and property update needed
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event arguments</param>
	private void OnRtgRtgSysinfo(object sender, EventArgs e)
	{
		EventingUpdate();
		ControlStateUpdate();
		OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
	}

	/// <summary>
	///     refer to ITypeDescriptorContext PropertyName
	/// </summary>
	public override string PropertyName
	{
		get
		{
			return "RtgSysinfoName";
		}
	}

	/// <summary>
	///     refer to ITypeDescriptorContext PropertyValue
	/// </summary>
	public override object PropertyValue
	{
		get
		{
			if (!RtgSysinfoIsAvailable())
			{
				// Without a CONTROL1 instance the field shows the not-available text instead of a
				// name.
				return m_NotAvailableMls.ToString();
			}
			return m_RtgSysinfoName.GetValue();
		}
		set
		{
			// The value is cast directly to string, so a non-string input throws
			// InvalidCastException.
			string name = (string)value;
			// Renaming runs through a command, and the executed command is passed on to UpdateUI.
			ICommand iCommand = CommandChange(name);
			UpdateUI(iCommand);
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
		return null;
	}

	/// <summary>
	///     Determines whether the specified input value is valid.
	/// </summary>
	/// <param name="inputValue">The input value</param>
	/// <param name="typeContext">The type context</param>
	/// <param name="cultureInfo">The culture info</param>
	/// <param name="errorInfo">The error info</param>
	/// <returns>
	///     <c>true</c> if the specified input value is valid; otherwise, <c>false</c>.
	/// </returns>
	public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
	{
		if (!RtgSysinfoIsAvailable())
		{
			ErrorInfoChange(errorInfo, m_NotAvailableMls.ToString(), ErrorState.Error);
			return false;
		}
		if (!AdapterIsAvailable)
		{
			ErrorInfoChange(errorInfo, m_NotAvailableMls.ToString(), ErrorState.Error);
			return false;
		}
		// Name validation is delegated to the forwarded Name property adapter, which applies the
		// model's own naming rules.
		IPropertyAdapter adapter = m_RtgSysinfoName.Adapter;
		return ((IPropertyValidateValue)(object)adapter).ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
	}

	/// <summary>
	///     Determines if the adapter is available
	/// </summary>
	private bool AdapterIsAvailable
	{
		get
		{
			if (m_RtgSysinfoName == null)
			{
				return false;
			}
			if (m_RtgSysinfoName.Adapter == null)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	///     Updates the PropertyType property
	/// </summary>
	private void PropertyTypeUpdate()
	{
		PropertyType = typeof(string);
	}

	/// <summary>
	///     Enable update
	/// </summary>
	private void EnableUpdate()
	{
		if (!RtgSysinfoIsAvailable())
		{
			Enable = false;
		}
		else
		{
			Enable = true;
		}
	}

	/// <summary>
	///     Gets the read only update
	/// </summary>
	private void ReadOnlyUpdate()
	{
		if (!RtgSysinfoIsAvailable())
		{
			ReadOnly = true;
		}
		else
		{
			ReadOnly = false;
		}
	}

	/// <summary>
	///     Updates the input mode
	/// </summary>
	private void InputModeUpdate()
	{
		((TextBox)(object)Control).InputMode = InputMode.AllCharacters;
		((TextBox)(object)Control).NumericOnly = false;
	}

	/// <summary>
	///     Updates the control states
	///     Called from the constructor
	/// </summary>
	private void ControlStateUpdate()
	{
		EnableUpdate();
		ReadOnlyUpdate();
		InputModeUpdate();
		// Each call resets the input mode and property type along with enable and read-only state,
		// so a rebuild after relinking restores all of them.
		PropertyTypeUpdate();
	}

	/// <summary>
	///     Determines whether the RtgSysinfo is available
	/// </summary>
	private bool RtgSysinfoIsAvailable()
	{
		if (!IsAvailable(RtgSysinfoCoreObject))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	///     Gets the core object for the runtimegroup system information block
	/// </summary>
	private ICoreObject RtgSysinfoCoreObject
	{
		get
		{
			if (Control1InstanceAvailable)
			{
				return FRuntimegroup.ControlBlocks.Control1Instance.ExtractEncapsulatedCoreObject();
			}
			return null;
		}
	}

	private IFInstanceDataBlock RtgSysinfo
	{
		get
		{
			if (Control1InstanceAvailable)
			{
				return FRuntimegroup.ControlBlocks.Control1Instance;
			}
			return null;
		}
	}

	/// <summary>
	///     Determines whether the CONTROL1 instance is available in this runtimegroup
	/// </summary>
	private bool Control1InstanceAvailable
	{
		get
		{
			// Every link in the chain is checked, so an invalid or blockless runtime group reports
			// false instead of throwing.
			if (m_FRuntimegroup != null && m_FRuntimegroup.IsValid && m_FRuntimegroup.ControlBlocks != null && m_FRuntimegroup.ControlBlocks.HasControl1Instance)
			{
				return true;
			}
			return false;
		}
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
	///     Creates a command for changing the runtimegroup system information name
	/// </summary>
	/// <param name="name">new name for the runtimegroup system information block</param>
	/// <returns>A configured command for changing the RtgSysinfo</returns>
	private ICommand CommandChange(string name)
	{
		ICommand command = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeRtgSysinfoName");
		command.Arguments.Add("FCpu", FCpu);
		command.Arguments.Add("FRuntimegroup", FRuntimegroup);
		command.Arguments.Add("ArgumentRtgSysinfo", RtgSysinfo);
		command.Arguments.Add("ArgumentRtgSysinfoName", name);
		// Validation already happened in ValidateValue, so the command is told to skip its own
		// input check.
		command.Arguments.Add("RequiresInputValidation", false);
		command = SafetyView.CommandProcessor.Execute(command);
		return command;
	}
}
