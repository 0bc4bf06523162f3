/*
 * Binds a numeric text box to the maximum cycle time of a runtime group and writes edits back
 * through a command. The constructor wraps the group's core object as an IFRuntimegroup, then
 * EventingInit creates a FobOperator and four PropertyOperators that watch the group's warning and
 * maximum cycle times and the linked block's cyclic time and subtype. Each watched change raises a
 * visualization update. Adding or removing a block link tears down and rebuilds every watcher so
 * that they follow the new block. Reading the value refreshes a soft indication that compares the
 * three times, and ValidateValue hands hard checks to the runtime group validator.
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
	internal class RuntimegroupMaxCycletimeAdapter : AbstractAdapter
	{
		/// <summary>
		/// Supplies the core object whose WarningCycletime and MaxCycleTime are watched, and is
		/// passed as the RuntimegroupInfo argument of the change command.
		/// </summary>
		private readonly IRuntimegroupInfo m_RtgInfo;

		private PropertyOperator m_RtgMaxCycletime;
		private PropertyOperator m_FobCycletime;
		private PropertyOperator m_FobSubtype;

		/// <summary>
		/// Supplies FobCore and CidCore. It must exist before the block-side watchers are built,
		/// because FobCoreObject and CidObject read through it.
		/// </summary>
		private FobOperator m_FobOperator;

		private PropertyOperator
			m_RtgWarnCycletime;

		private readonly IRuntimegroupLogic m_RuntimegroupLogic;
		private readonly IFRuntimegroup m_RuntimeGroup;


		public RuntimegroupMaxCycletimeAdapter
			(System.Windows.Forms.Control control,
			 IRuntimegroupInfo rtgInfo,
			 ISafetyView safetyView
			) : base(safetyView)
		{
			Control				= control;
			m_RtgInfo			= rtgInfo;
			// Created once and readonly. EventingUpdate never rebuilds it, so validation always
			// runs against this instance.
			m_RuntimeGroup		= safetyView.FailsafeObjectFactory.Create<IFRuntimegroup>(rtgInfo.CoreObject);
			m_RuntimegroupLogic = safetyView.RuntimegroupLogic;

			// EventingInit must run before any PropertyValue access, because AdapterIsAvailable
			// and the getters depend on the operators it creates.
			EventingInit();
			ControlStateUpdate();
		}

		private void EventingInit()
		{
			// Created first because the block-side watchers below read CidObject and FobCoreObject
			// from this operator.
			m_FobOperator = new FobOperator(m_RuntimeGroup, SafetyView);
			m_FobOperator.RemoveLinkOperator.CoreLinkChanged	+= OnRtgFobRemoved;
			m_FobOperator.AddLinkOperator.CoreLinkChanged		+= OnRtgFobAdded;

			// The property path is the interface's full name, a dot and the member name, which is
			// how PropertyOperator identifies the watched attribute.
			string p =	(typeof(IRuntimegroupInfo).FullName + "." +
						 nameof(IRuntimegroupInfo.WarningCycletime));

			m_RtgWarnCycletime = new PropertyOperator(m_RtgInfo.CoreObject, p);
			m_RtgWarnCycletime.StartForwardingPropertyEvents();
			m_RtgWarnCycletime.Changed += OnRtgWarnCycletimeChanged;

			string p2 =	(typeof(IRuntimegroupInfo).FullName + "." +
						 nameof(IRuntimegroupInfo.MaxCycleTime));

			m_RtgMaxCycletime = new PropertyOperator(m_RtgInfo.CoreObject, p2);
			m_RtgMaxCycletime.StartForwardingPropertyEvents();
			m_RtgMaxCycletime.Changed += OnRtgMaxCycletimeChanged;

			string p3 =	(typeof(ICyclicInterruptEventData).FullName + "." +
						 nameof(ICyclicInterruptEventData.CyclicTime));

			// CidObject is captured at this moment. If the linked block changes later, this
			// watcher would still point at the old object, which is why the link handlers rebuild
			// all watchers.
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
		/// Each block unsubscribes before disposing and then nulls its field. Calling this again,
		/// from EventingUpdate or from disposal, therefore finds nothing left to release.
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
				m_RtgMaxCycletime.Changed -= OnRtgMaxCycletimeChanged;
				m_RtgMaxCycletime.Dispose();
				m_RtgMaxCycletime = null;
			}
			if (m_FobOperator != null)
			{
				m_FobOperator.RemoveLinkOperator.CoreLinkChanged -= OnRtgFobRemoved;
				m_FobOperator.AddLinkOperator.CoreLinkChanged	 -= OnRtgFobAdded;
				m_FobOperator.Dispose();
				m_FobOperator = null;
			}
		}
		private void EventingUpdate()
		{
			DisposingEvents();
			EventingInit();
		}
		/// <summary>
		/// A new or removed block link changes FobCore and CidCore, so the watchers are rebuilt,
		/// the control state is reapplied and a full update makes the UI read everything again.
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
		/// This handler and the three below only request a visualization refresh. The next
		/// PropertyValue read then recomputes the soft indication from the new values.
		/// </summary>
		private void OnRtgMaxCycletimeChanged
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

		public override string PropertyName
		{
			get
			{
				return "RtgMaxCycletime";
			}
		}

		/// <summary>
		/// When the adapter is unavailable, the getter returns the text of m_NotAvailableMls
		/// instead of an int. Every successful read also re-evaluates the soft indication as a side
		/// effect.
		/// </summary>
		public override object PropertyValue
		{
			get
			{
				if(!AdapterIsAvailable) return m_NotAvailableMls.ToString();

				SoftIndicationUpdate();
				return (int)m_RtgMaxCycletime.GetValue();
			}

			set
			{
				// An unavailable adapter silently drops the write. A null value throws, and a
				// value that is not exactly an int is ignored without any error.
				if(!AdapterIsAvailable) return;

				if(value == null) throw new ArgumentNullException("value");
				if(value.GetType() != typeof(int)) return;
				
				int maxCycletime = (int)value;

				// Writing the value that is already stored creates no command.
				if(!IsSetRequired(maxCycletime)) return;
				
				ICommand cmd	= CommandChange(maxCycletime);

				UpdateUI(cmd);
			}
		}


		/// <summary>
		/// PLCs whose scope is PlcScope.Micro get a MicroToMilliAdapter converter. All others get
		/// no converter.
		/// </summary>
		public override TypeConverter TypeConverter
		{
			get
			{
				if(FCpu.TypeInformation.PlcType == PlcScope.Micro)
					return new MicroToMilliAdapter();
				
				return null;
			}
		}

		/// <summary>
		/// Only the three listed services resolve, each to this adapter. Any other type yields
		/// null.
		/// </summary>
		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter))
				return this;
			if (serviceType == typeof(IPropertyValidateValue))
				return this;
			if (serviceType == typeof(IDisposable))
				return this;

			return null;
		}

		/// <summary>
		/// inputValue must be a boxed int, or the cast below throws InvalidCastException. Any
		/// earlier soft indication is cleared first.
		/// </summary>
		public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			RemoveSoftIndication();

			// With no linked block there is nothing to check against, so any value is accepted and
			// a leftover hard error is removed.
			if(!FobIsAvailable())
			{
				RemoveHardIndication(errorInfo);
				return true;
			}

			int maxCycletime = (int)inputValue;

			ValidatorFeedback maxCycletimeFeedback;

			// The validator gives three outcomes: invalid (hard error, reject), valid with
			// feedback (warning, accept), or valid without feedback (clear, accept).
			if (!m_RuntimegroupLogic
					.Validator()
					.IsValidMaxCycleTime(m_RuntimeGroup, maxCycletime, out maxCycletimeFeedback))
			{
				SetHardErrorIndication(errorInfo,
									   maxCycletimeFeedback.CreateFeedbackMessage(
										   typeof(FailsafeUserFeedback)));

				return false;
			}

			if (maxCycletimeFeedback != null)
			{
				ErrorInfoChange(errorInfo, maxCycletimeFeedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback)),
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
			int maxCycletime = (int)guiObject;

			if((int)m_RtgMaxCycletime.GetValue() == maxCycletime)
				return false;

			return true;
		}

		/// <summary>
		/// The adapter counts as available only when the max cycle time watcher exists and is bound
		/// to an adapter.
		/// </summary>
		private bool AdapterIsAvailable
		{
			get
			{
				if (m_RtgMaxCycletime == null) return false;
				if (m_RtgMaxCycletime.Adapter == null) return false;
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
		/// The field is always enabled and editable, whatever the block state.
		/// </summary>
		private void ReadOnlyUpdate()
		{
			ReadOnly = false;
		}
		/// <summary>
		/// Control must be the Siemens TextBox, otherwise these casts throw InvalidCastException.
		/// The box accepts signed numeric input only.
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
		/// The subtype value is expected to be a string. Only subtypes with this prefix take part
		/// in the soft check.
		/// </summary>
		private bool FobIsCyclicInterrupt()
		{
			if (((string) m_FobSubtype.GetValue())
					.StartsWith("OB.CyclicInterrupt"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The soft indication is set only when a cyclic interrupt block is linked and the maximum
		/// time breaks the rule below.
		/// </summary>
		private void SoftIndicationUpdate()
		{
			RemoveSoftIndication();

			if (!FobIsAvailable()) return;
				
			if (!FobIsCyclicInterrupt()) return;

			int fobCyclttime = (int)m_FobCycletime.GetValue();
			int rtgMaxCyclettime = (int)m_RtgMaxCycletime.GetValue();
			int rtgWarnCycletime = (int)m_RtgWarnCycletime.GetValue();

			// The maximum must be at least the warning time and strictly greater than the block's
			// cycle. With a block cycle of 100, a warning of 150 and a maximum of 200, no
			// indication is shown. A maximum of 100 fails the strict check and raises the
			// indication.
			if (rtgMaxCyclettime >= rtgWarnCycletime && rtgMaxCyclettime > fobCyclttime) return;

			SetSoftErrorIndication();
		}
			
		/// <summary>
		/// The command runs immediately. The object returned by Execute, not the one that was
		/// created, is passed on to UpdateUI.
		/// </summary>
		private ICommand CommandChange(int maxRuntimegroupCycletime)
		{
			ICommand cmd = 
				SafetyView.CommandProcessor
						  .CreateCommand(
							  "S7FP.ChangeRuntimegroupMaxCycletime");

			cmd.Arguments.Add("RuntimegroupInfo",	m_RtgInfo);
			cmd.Arguments.Add("ControllerTarget",	SafetyView.Cpu);
			cmd.Arguments.Add("MaxCycleTime",		maxRuntimegroupCycletime);
			cmd.Arguments.Add("RequiresInputValidation", false);

			cmd = SafetyView.CommandProcessor.Execute(cmd);
			return cmd;
		}
	}
}
