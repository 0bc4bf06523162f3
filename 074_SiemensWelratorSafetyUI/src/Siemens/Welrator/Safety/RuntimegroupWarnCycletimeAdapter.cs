/*
 * Binds a numeric text box to the warning cycle time of a runtime group and writes edits back
 * through a command. It mirrors the max cycle time adapter but takes the group's core object
 * directly. EventingInit builds a FobOperator and PropertyOperators that watch the warning and
 * maximum times and the linked block's cyclic time and subtype, and every watched change requests
 * a visualization refresh. Block link changes rebuild all watchers. Reads recompute a soft range
 * check, ValidateValue asks the runtime group validator, and accepted edits become an executed
 * change command.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Automation.UI.Controls;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety
	.UI
{
	internal class RuntimegroupWarnCycletimeAdapter : AbstractAdapter
	{
		/// <summary>
		/// Used for the watched group times and re-wrapped by FRuntimegroup each time the change
		/// command is built.
		/// </summary>
		private readonly ICoreObject	m_RtgInfoCore;
		private PropertyOperator		m_FobCycletime;
		private PropertyOperator		m_RtgMaxCycletime;
		private PropertyOperator		m_RtgWarnCycletime;

		private PropertyOperator		m_FobSubtype;


		private FobOperator				m_FobOperator;

		/// <summary>
		/// Created once and readonly. It is used only by ValidateValue, whereas the command
		/// receives a freshly wrapped FRuntimegroup.
		/// </summary>
		private readonly IFRuntimegroup	m_Runtimegroup;

		private readonly IRuntimegroupLogic
										m_RuntimegroupLogic;

		public
			RuntimegroupWarnCycletimeAdapter
			(ISafetyView									safetyView,
			 System.Windows.Forms.Control					control,
			 ICoreObject									rtgInfoCore
			) : base(safetyView)
		{
			Control				= control;
			m_RtgInfoCore		= rtgInfoCore;
			// The constructor's parameter order is view, control, core object, which differs from
			// the max cycle time adapter.
			m_Runtimegroup		= safetyView.FailsafeObjectFactory.Create<IFRuntimegroup>(rtgInfoCore);
            m_RuntimegroupLogic = safetyView.RuntimegroupLogic;
            EventingInit();
			ControlStateUpdate();
		}

		private void EventingInit()
		{
			// Must be created before the block-side watchers, which read FobCoreObject and
			// CidObject from it.
			m_FobOperator = new FobOperator(m_Runtimegroup, SafetyView);
			m_FobOperator.RemoveLinkOperator.CoreLinkChanged	+= OnRtgFobRemoved;
			m_FobOperator.AddLinkOperator.CoreLinkChanged		+= OnRtgFobAdded;

			string p =	(typeof(IRuntimegroupInfo).FullName + "." +
						 nameof(IRuntimegroupInfo.WarningCycletime));

			m_RtgWarnCycletime = new PropertyOperator(m_RtgInfoCore, p);
			m_RtgWarnCycletime.StartForwardingPropertyEvents();
			m_RtgWarnCycletime.Changed += OnRtgWarnCycletimeChanged;

			string p2 =	(typeof(IRuntimegroupInfo).FullName + "." +
						 nameof(IRuntimegroupInfo.MaxCycleTime));

			m_RtgMaxCycletime = new PropertyOperator(m_RtgInfoCore, p2);
			m_RtgMaxCycletime.StartForwardingPropertyEvents();
			// In this class, changes to the maximum time are routed to OnRtgCycletimeChanged, and
			// DisposingEvents unhooks that same handler.
			m_RtgMaxCycletime.Changed += OnRtgCycletimeChanged;

			string p3 =	(typeof(ICyclicInterruptEventData).FullName + "." +
						 nameof(ICyclicInterruptEventData.CyclicTime));

			// Bound to the current block's CidCore. A later link change leaves this watcher on the
			// old object until EventingUpdate replaces it.
			m_FobCycletime = new PropertyOperator(CidObject, p3);
			m_FobCycletime.StartForwardingPropertyEvents();
			m_FobCycletime.Changed += OnFobCycletimeChanged;


			string p4 =	(typeof(ICoreAttributes).FullName + "." +
                         nameof(ICoreAttributes.Subtype));

			m_FobSubtype = new PropertyOperator(FobCoreObject, p4);
			m_FobSubtype.StartForwardingPropertyEvents();
			m_FobSubtype.Changed += OnFobSubtypeChanged;
		}

		/// <summary>
		/// Every watcher is released in the same null-guarded way, so a repeated call does nothing
		/// further.
		/// </summary>
		protected override void DisposingEvents()
		{
			if (m_RtgWarnCycletime	!= null)
			{
				m_RtgWarnCycletime.Changed -= OnRtgWarnCycletimeChanged;
				m_RtgWarnCycletime.Dispose();
				m_RtgWarnCycletime = null;
			}

			if (m_FobSubtype != null)
			{
				m_FobSubtype.Changed -= OnFobSubtypeChanged;
				m_FobSubtype.Dispose();
				m_FobSubtype = null;
			}
			if (m_FobCycletime != null)
			{
				m_FobCycletime.Changed -= OnFobCycletimeChanged;
				m_FobCycletime.Dispose();
				m_FobCycletime = null;
			}
			if (m_RtgMaxCycletime != null)
			{
				m_RtgMaxCycletime.Changed -= OnRtgCycletimeChanged;
				m_RtgMaxCycletime.Dispose();
				m_RtgMaxCycletime = null;
			}
			if(m_FobOperator != null)
			{
				m_FobOperator.RemoveLinkOperator.CoreLinkChanged -= OnRtgFobRemoved;
				m_FobOperator.AddLinkOperator.CoreLinkChanged	 -= OnRtgFobAdded;
				m_FobOperator.Dispose();
				m_FobOperator = null;
			}
		}
		/// <summary>
		/// Rebuilds from scratch, since the watchers are tied to the objects that existed when they
		/// were created.
		/// </summary>
		private void EventingUpdate()
		{
			DisposingEvents();
			EventingInit();
		}
		/// <summary>
		/// Both link handlers rebind the watchers, reapply the control state and force a full UI
		/// update.
		/// </summary>
		private void OnRtgFobRemoved(object sender, EventArgs e)
		{
			EventingUpdate();
			ControlStateUpdate();
			OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
		}
		private void OnRtgFobAdded(object sender, EventArgs e)
		{
			EventingUpdate();
			ControlStateUpdate();
			OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
		}

		/// <summary>
		/// This handler and the three below only request a refresh. The soft check itself runs in
		/// the PropertyValue getter.
		/// </summary>
		private void OnRtgCycletimeChanged
			(object sender, PropertyAdapterUpdateEventArgs e)
		{
			OnPropertyChanged(this, VisualizationChangedUpdateState);
		}

		private void OnFobCycletimeChanged
			(object sender, PropertyAdapterUpdateEventArgs e)
		{
			OnPropertyChanged(this, VisualizationChangedUpdateState);
		}

		private void OnFobSubtypeChanged
			(object sender, PropertyAdapterUpdateEventArgs e)
		{
			OnPropertyChanged(this, VisualizationChangedUpdateState);
		}

		private void OnRtgWarnCycletimeChanged
			(object sender, PropertyAdapterUpdateEventArgs e)
		{
			OnPropertyChanged(this, VisualizationChangedUpdateState);
		}

		/// <summary>
		/// Each read calls TryCreate anew and returns whatever it leaves in the out value. Its only
		/// consumer is CommandChange.
		/// </summary>
		private IFRuntimegroup FRuntimegroup
		{
			get
			{
				IFRuntimegroup fRuntimegroup;

				FailsafeCoreObjectFactory.TryCreate(m_RtgInfoCore, out fRuntimegroup);
				return fRuntimegroup;
			}
		}

		public override string PropertyName
		{
			get
			{
				return "RtgWarnCycletime";
			}
		}

		/// <summary>
		/// The getter returns the m_NotAvailableMls text while no bound watcher exists. Otherwise
		/// it re-evaluates the soft indication and returns the stored int.
		/// </summary>
		public override object PropertyValue
		{
			get
			{
				if(!AdapterIsAvailable) return m_NotAvailableMls.ToString();

				SoftIndicationUpdate();

				return (int)m_RtgWarnCycletime.GetValue();
			}

			set
			{
				// Writes are dropped while unavailable or when the value is not exactly an int. A
				// null value throws ArgumentNullException.
				if(!AdapterIsAvailable) return;

				if(value == null) throw new ArgumentNullException("value");
				if(value.GetType() != typeof(int)) return;
				
				int rtgWarnCycletime = (int)value;

				// If the value equals the stored warning time, no command is created.
				if(!IsSetRequired(rtgWarnCycletime)) return;
				
				ICommand cmd	= CommandChange(rtgWarnCycletime);
				
				UpdateUI(cmd);
			}
		}


		public override TypeConverter TypeConverter
		{
			get
			{
				// The PlcScope.Micro case selects a MicroToMilliAdapter. Every other PLC type
				// returns null.
				if(FCpu.TypeInformation.PlcType == PlcScope.Micro)
					return new MicroToMilliAdapter();
				
				return null;
			}
		}

		public override object GetService(Type serviceType)
		{
			// Resolves only the adapter, validation and disposal services to this object.
			if (serviceType == typeof(IPropertyAdapter))
				return this;
			if (serviceType == typeof(IPropertyValidateValue))
				return this;
			if (serviceType == typeof(IDisposable))
				return this;

			return null;
		}

		/// <summary>
		/// Assumes inputValue is a boxed int, since the cast throws otherwise. Soft indication is
		/// cleared before any decision.
		/// </summary>
		public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			RemoveSoftIndication();

			// Without a linked block, any value is accepted and a hard error is removed.
			if(!FobIsAvailable())
			{
				RemoveHardIndication(errorInfo);
				return true;
			}

			int warnCycletime = (int)inputValue;

			ValidatorFeedback warnCycletimeFeedback;

			// A false result rejects the value with a hard error. A true result with feedback is
			// accepted but shown as a warning.
			if (!m_RuntimegroupLogic
					.Validator()
					.IsValidWarnCycleTime(m_Runtimegroup, warnCycletime, out warnCycletimeFeedback))
			{
				SetHardErrorIndication(errorInfo,
									   warnCycletimeFeedback.CreateFeedbackMessage(
										   typeof(FailsafeUserFeedback)));

				return false;
			}

			if (warnCycletimeFeedback != null)
			{
				ErrorInfoChange(errorInfo, warnCycletimeFeedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback)),
								ErrorState.Warning);

				return true;
			}

			RemoveHardIndication(errorInfo);
			return true;
			
		}

		private bool FobIsAvailable()
		{
			return m_FobOperator.FobIsAvailable();
		}

		private ICoreObject FobCoreObject
		{
			get
			{
				return m_FobOperator.FobCore;
			}
		}

		private ICoreObject CidObject
		{
			get
			{
				return m_FobOperator.CidCore;
			}
		}

		private bool IsSetRequired(object guiObject)
		{
			int rtgWarnCycletime = (int)guiObject;

			if((int)m_RtgWarnCycletime.GetValue() == rtgWarnCycletime)
				return false;

			return true;
		}

		/// <summary>
		/// Availability here depends on the warning time watcher, the same property that this
		/// adapter edits.
		/// </summary>
		private bool AdapterIsAvailable
		{
			get
			{
				if (m_RtgWarnCycletime == null) return false;
				if (m_RtgWarnCycletime.Adapter == null) return false;
				return true;
			}
		}

		private void PropertyTypeUpdate()
		{
			PropertyType = typeof (int);
		}

		private void EnableUpdate()
		{
			Enable = true;
		}
		/// <summary>
		/// The control is always editable.
		/// </summary>
		private void ReadOnlyUpdate()
		{
			ReadOnly = false;
		}
		/// <summary>
		/// Requires Control to be the Siemens TextBox, or the casts throw. Input is limited to
		/// signed numbers.
		/// </summary>
		private void InputModeUpdate()
		{
			((TextBox)(object)Control).InputMode	= InputMode.Signed;
			((TextBox)(object)Control).NumericOnly	= true;
		}

		private void ControlStateUpdate()
		{
			EnableUpdate();
			ReadOnlyUpdate();
			InputModeUpdate();
			PropertyTypeUpdate();
		}

		public override void Revalidate()
		{
			ControlStateUpdate();
			OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
		}

		/// <summary>
		/// The subtype must be a string. Only subtypes with this prefix trigger the soft range
		/// check.
		/// </summary>
		private bool FobIsCyclicInterrupt()
		{
			if(((string)	m_FobSubtype.GetValue())
					.StartsWith("OB.CyclicInterrupt"))
			{
				return true;
			}
			return false;
		}

		private void SoftIndicationUpdate()
		{
				RemoveSoftIndication();

				if(!FobIsAvailable()) return;
				
				if(!FobIsCyclicInterrupt()) return;

				int fobCyclttime			= (int)m_FobCycletime.GetValue();
				int rtgWarnCyclettime		= (int)m_RtgWarnCycletime.GetValue();
				int rtgMaxCycletime		= (int)m_RtgMaxCycletime.GetValue();


				// The warning time must lie between the block cycle and the maximum, both ends
				// included. With a block cycle of 100 and a maximum of 200, warnings of 100 or 200
				// pass, while 99 or 250 raise the soft indication.
				if(rtgWarnCyclettime < fobCyclttime 	 ||
				   rtgWarnCyclettime > rtgMaxCycletime) SetSoftErrorIndication();
		}

		/// <summary>
		/// The command is executed at once, and the returned command is what the setter hands to
		/// UpdateUI.
		/// </summary>
		private ICommand CommandChange(int rtgWarnCycletime)
		{
			ICommand cmd = 
				SafetyView.CommandProcessor
						  .CreateCommand(
							  "S7FP.ChangeRuntimegroupWarnCycletime");

			// The runtime group is wrapped again here. FCpu is the base class value, not
			// SafetyView.Cpu as in the max cycle time command.
			cmd.Arguments.Add("FRuntimegroup",	FRuntimegroup);
			cmd.Arguments.Add("FCpu",			FCpu);
			cmd.Arguments.Add("WarnCycleTime",	rtgWarnCycletime);
			cmd.Arguments.Add("RequiresInputValidation", false);

			cmd = SafetyView.CommandProcessor.Execute(cmd);
			return cmd;
		}
	}
}
