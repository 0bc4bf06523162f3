/*
 * Binds a text box to the cycle time of the organisation block linked to a runtime group, exposing
 * it as a validated, editable property. A FobOperator tracks that link, and its add and remove
 * events tear down and rebuild every property subscription, then recompute enable, read-only,
 * input mode and property type. Property operators watch the runtime group's warning and maximum
 * cycle time and, for cyclic interrupt blocks only, the interrupt's cycle time and phase shift,
 * turning each change into a visualization update. Reads yield an int or a not-available text,
 * writes pass range checks before a change command runs, and validation goes to the runtime group
 * logic's validator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Properties;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Lang.Model.Blocks;
using TextBox = global::Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.Safety.UI
{
    internal class FobCycletimeAdapter : AbstractAdapter
    {
        #region Attributes

        private readonly IRuntimegroupInfo m_RtgInfo;
        private readonly IRuntimegroupValues m_RtgValues;
        private PropertyOperator m_Cycletime;
        private PropertyOperator m_Phaseshift;
        private PropertyOperator m_RtgMaxCycletime;
        private FobOperator m_FobOperator;
        private PropertyOperator m_RtgWarnCycletime;
        private readonly IFRuntimegroup m_Runtimegroup;
        private readonly IRuntimegroupLogic m_RuntimegroupLogic;

        #endregion Attributes

        #region Consturctors

        /// <summary>
        /// EventingInit must run before ControlStateUpdate, because every state method reads
        /// availability through m_FobOperator, which EventingInit creates.
        /// </summary>
        public FobCycletimeAdapter(Control control, IRuntimegroupInfo rtgInfo, ISafetyView safetyView, IRuntimegroupValues rtgValues) : base(safetyView)
        {
            Control = control;
            m_RtgInfo = rtgInfo;
            m_RtgValues = rtgValues;
            // The failsafe runtime group wrapper is built once from the core object behind rtgInfo
            // and kept for the adapter's lifetime; only the link-dependent operators are rebuilt
            // later.
            m_Runtimegroup = safetyView.FailsafeObjectFactory.Create<IFRuntimegroup>(((IAttributeSet)rtgInfo).CoreObject);
            m_RuntimegroupLogic = safetyView.RuntimegroupLogic;
            EventingInit();
            ControlStateUpdate();
        }
        #endregion Consturctors

        #region Presentation Model Facade
        /// <summary>
        /// contains the PMF object of the runtime group. There will not be a check for
        /// this object's validity, because this adapter is only instantiated with a
        /// runtime group info element of a certain runtime group
        /// </summary>
        private IFRuntimegroup FRuntimegroup
        {
            get { return m_Runtimegroup; }
        }

        /// <summary>
        /// Wraps the linked block's core object as an organisation block on each read; the success
        /// flag of TryCreate is discarded and its out value returned as it is.
        /// </summary>
        private IFOrganisationBlock Fob
        {
            get
            {
                IFOrganisationBlock RetVal;
                FailsafeCoreObjectFactory.TryCreate(FobCoreObject, out RetVal);
                return RetVal;
            }
        }

        #endregion Presentation Model Facade

        private void EventingInit()
        {
            // Created first, because FobSubtypeIsCyclicInterrupt and CidObject below read the
            // linked block and its cyclic interrupt data from this operator.
            m_FobOperator = new FobOperator(m_Runtimegroup, SafetyView);
            m_FobOperator.RemoveLinkOperator.CoreLinkChanged += OnRtgFobRemoved;
            m_FobOperator.AddLinkOperator.CoreLinkChanged += OnRtgFobAdded;

            // Property operators address a property by the full name of the declaring interface,
            // followed by a dot and the property name.
            string propertyNameRtgInfoWarnCt = typeof(IRuntimegroupInfo).FullName + ".WarningCycletime";
            m_RtgWarnCycletime = new PropertyOperator(((IAttributeSet)m_RtgInfo).CoreObject, propertyNameRtgInfoWarnCt);
            // Forwarding is started before the Changed handler is attached, and every operator
            // here uses the same start-then-subscribe order.
            m_RtgWarnCycletime.StartForwardingPropertyEvents();
            m_RtgWarnCycletime.Changed += OnRtgWarnCycletimeChanged;

            string propertyNameRtgInfoMaxCt = typeof(IRuntimegroupInfo).FullName + ".MaxCycleTime";
            m_RtgMaxCycletime = new PropertyOperator(((IAttributeSet)m_RtgInfo).CoreObject, propertyNameRtgInfoMaxCt);
            m_RtgMaxCycletime.StartForwardingPropertyEvents();
            m_RtgMaxCycletime.Changed += OnRtgMaxCycletimeChanged;

            // Cycle time and phase shift operators exist only for cyclic interrupt blocks; for any
            // other block, or none, m_Cycletime stays null, so AdapterIsAvailable is false and
            // reads return the not-available text.
            if (FobSubtypeIsCyclicInterrupt)
            {
                string propertyNameCiCycletime = typeof(ICyclicInterruptEventData).FullName + ".CyclicTime";
                m_Cycletime = new PropertyOperator(CidObject, propertyNameCiCycletime);
                m_Cycletime.StartForwardingPropertyEvents();
                m_Cycletime.Changed += OnFobCycletimeChanged;

                string propertyNameCiPhaseshift = typeof(ICyclicInterruptEventData).FullName + ".PhaseShift";
                m_Phaseshift = new PropertyOperator(CidObject, propertyNameCiPhaseshift);
                m_Phaseshift.StartForwardingPropertyEvents();
                m_Phaseshift.Changed += OnFobPhaseshiftChanged;
            }
        }

        /// <summary>
        /// performs the necessary steps for disposal of the adapter.
        /// </summary>
        /// <remarks>
        /// releases presentation model facade and membership operators and
        /// unregisters from all necessary events.
        /// </remarks>
        protected override void DisposingEvents()
        {
            // Each operator is unsubscribed, disposed and nulled behind its own null check, so a
            // repeated call, or a call after an init that skipped the cyclic interrupt operators,
            // does nothing for the missing ones.
            if (m_RtgWarnCycletime != null)
            {
                m_RtgWarnCycletime.Changed -= OnRtgWarnCycletimeChanged;
                m_RtgWarnCycletime.Dispose();
                m_RtgWarnCycletime = null;
            }

            if (m_RtgMaxCycletime != null)
            {
                m_RtgMaxCycletime.Changed -= OnRtgMaxCycletimeChanged;
                m_RtgMaxCycletime.Dispose();
                m_RtgMaxCycletime = null;
            }

            if (m_Phaseshift != null)
            {
                m_Phaseshift.Changed -= OnFobPhaseshiftChanged;
                m_Phaseshift.Dispose();
                m_Phaseshift = null;
            }

            if (m_Cycletime != null)
            {
                m_Cycletime.Changed -= OnFobCycletimeChanged;
                m_Cycletime.Dispose();
                m_Cycletime = null;
            }

            // The FobOperator is released last, after the operators whose core objects it
            // supplied.
            if (m_FobOperator != null)
            {
                m_FobOperator.RemoveLinkOperator.CoreLinkChanged -= OnRtgFobRemoved;
                m_FobOperator.AddLinkOperator.CoreLinkChanged -= OnRtgFobAdded;
                m_FobOperator.Dispose();
                m_FobOperator = null;
            }
        }

        /// <summary>
        /// Rebuilds all subscriptions so they follow the block now linked to the runtime group
        /// instead of the previous one; DisposingEvents nulls every field before EventingInit fills
        /// them again.
        /// </summary>
        private void EventingUpdate()
        {
            DisposingEvents();
            EventingInit();
        }

        /// <summary>
        /// eventhandler for change of the fob link
        /// </summary>
        private void OnRtgFobRemoved(object sender, EventArgs e)
        {
            // Subscriptions are rebuilt before the control state is recomputed, so the state
            // methods see the newly linked block.
            EventingUpdate();
            ControlStateUpdate();

            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        private void OnRtgFobAdded(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();

            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        /// <summary>
        /// event handler for changes of the attributes of the real fob.
        /// </summary>
        private void OnFobCycletimeChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The event arguments are ignored; any watched value change only raises a
            // visualization update.
            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        private void OnFobPhaseshiftChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        private void OnRtgMaxCycletimeChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        private void OnRtgWarnCycletimeChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        #region IPropertyAdapter

        public override string PropertyName
        {
            get { return "FobCycletime"; }
        }

        /// <summary>
        /// Returns the not-available text unless the cycle time operator and its adapter exist, a
        /// block is linked, and PropertyType is int, which PropertyTypeUpdate sets only for a
        /// linked cyclic interrupt block.
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                if (!AdapterIsAvailable) return m_NotAvailableMls.ToString();
                if (!FobIsAvailable()) return m_NotAvailableMls.ToString();

                if (PropertyType != typeof(int))
                {
                    return m_NotAvailableMls.ToString();
                }

                // The soft error indication is recomputed on every read, before the current cycle
                // time is unboxed as int and returned.
                SoftIndicationUpdate();
                return (int)m_Cycletime.GetValue();
            }
            set
            {
                // Writes are dropped without notice when no cycle time operator exists, and also
                // for non-int values; only null throws.
                if (!AdapterIsAvailable) return;

                if (value == null) { throw new ArgumentNullException("value"); }
                if (value.GetType() != typeof(int)) { return; }

                int timeInMicrosec = (int) value;

                // An unchanged value issues no command.
                if (!IsSetRequired(timeInMicrosec)) { return; }

                // hack to suppress order of events, validation need to be fired before
                // command execution to suppress a null (flashing) in grid line,
                // therefore we ensure valid input values in this place
                if (timeInMicrosec < m_RtgValues.FobCycletimeMin) return;
                // Both bounds are inclusive: with a minimum of 1000 and a maximum of 20000, 999
                // and 20001 are dropped while 1000 and 20000 reach the command.
                if (timeInMicrosec > m_RtgValues.FobCycletimeMax) return;

                // CommandChange executes the command, and its result is handed to UpdateUI.
                ICommand command = CommandChange(timeInMicrosec);
                UpdateUI(command);
            }
        }
        #endregion IPropertyAdapter

        #region ITypeDescriptorContext
        /// <summary>
        /// A new converter instance is created on each read, and only when the CPU's PLC type is
        /// s7fp_mini; for any other PLC type no converter is supplied.
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                if (FCpu.TypeInformation.PlcType == PlcScope.s7fp_mini)
                    return new MicroToMilliAdapter();

                return null;
            }
        }
        #endregion ITypeDescriptorContext

        #region IServiceProvider
        /// <summary>
        /// The adapter itself serves as property adapter, validator and disposable; any other
        /// service type yields null.
        /// </summary>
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
        #endregion IServiceProvider

        #region IPropertyValidateValue
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Any soft error indication from the last read is cleared first, so it does not remain
            // beside the validation result.
            RemoveSoftIndication();
            if (!FobIsAvailable())
            {
                // Without a linked block every input is rejected as a fatal error.
                ErrorInfoChange(errorInfo, m_FobNotAvailableMls.ToString(), ErrorState.FatalError, 0);
                return false;
            }

            // While the property is shown as text, because no cyclic interrupt block is linked,
            // any input is accepted without a check.
            if (PropertyType == typeof(string))
            {
                ErrorInfoChange(errorInfo, String.Empty, ErrorState.None, 0);
                return true;
            }

            // PropertyTypeUpdate sets only string or int, so here the type is int and the input is
            // unboxed directly as int.
            int cycleTime = (int)inputValue;
            ValidatorFeedback feedback;

            bool isValid = m_RuntimegroupLogic.Validator().IsValidFobCycleTime(m_Runtimegroup, cycleTime, out feedback);
            // An error is reported only when the validator returns false and supplies feedback; in
            // every other case the error info is cleared and true is returned.
            if (!isValid && feedback != null)
            {
                ErrorInfoChange(errorInfo, feedback.CreateFeedbackMessage(typeof(FailsafeUserFeedback)), ErrorState.FatalError, 0);
                return false;
            }
            ErrorInfoChange(errorInfo, String.Empty, ErrorState.None, 0);
            return true;
        }
        #endregion IPropertyValidateValue

        #region state

        /// <summary>
        /// describes the availability of the operator and adapter object.
        /// The operator can be null, if the runtimegroup is not in a valid state,
        /// or if the task card is not assigned.
        /// </summary>
        private bool AdapterIsAvailable
        {
            get
            {
                // Requires both the cycle time operator and its underlying Adapter; the operator
                // is only created for cyclic interrupt blocks.
                if (m_Cycletime == null) return false;
                if (m_Cycletime.Adapter == null) return false;
                return true;
            }
        }

        /// <summary>
        /// Chooses int only for a linked cyclic interrupt block; in every other case the property
        /// is shown as text, which makes PropertyValue return the not-available text and
        /// ValidateValue accept any input.
        /// </summary>
        private void PropertyTypeUpdate()
        {
            if (!FobIsAvailable())
            {
                PropertyType = typeof(string);
                return;
            }

            if (!FobSubtypeIsCyclicInterrupt)
            {
                PropertyType = typeof(string);
                return;
            }

            PropertyType = typeof(int);
        }

        /// <summary>
        /// A Fob Limit is only available for the withspective fob types.
        /// </summary>
        private void EnableUpdate()
        {
            // Enabled only for a linked cyclic interrupt block, whereas ReadOnlyUpdate checks only
            // that some block is linked.
            Enable = FobIsAvailable() && FobSubtypeIsCyclicInterrupt;
        }

        private void ReadOnlyUpdate()
        {
            if (!FobIsAvailable())
            {
                ReadOnly = true;
                return;
            }

            ReadOnly = false;
        }

        /// <summary>
        /// Control must be the TextBox type aliased above, since it is cast on each call; without a
        /// linked block the box is read-only and not numeric-only, otherwise it is editable and
        /// numeric-only.
        /// </summary>
        private void InputModeUpdate()
        {
            if (!FobIsAvailable())
            {
                ((TextBox)Control).InputMode = InputMode.Readonly;
                ((TextBox)Control).NumericOnly = false;
                return;
            }

            ((TextBox)Control).InputMode = InputMode.Normal;
            ((TextBox)Control).NumericOnly = true;
        }

        /// <summary>
        /// Recomputes all four UI states from the current link; it runs after construction, after
        /// each link change and in Revalidate.
        /// </summary>
        private void ControlStateUpdate()
        {
            EnableUpdate();
            ReadOnlyUpdate();
            InputModeUpdate();
            PropertyTypeUpdate();
        }

        /// <summary>
        /// The fob is configured with an existing fob object
        /// </summary>
        private bool FobIsAvailable()
        {
            // Depends on m_FobOperator, which exists from EventingInit until DisposingEvents.
            return m_FobOperator.FobIsAvailable();
        }
        #endregion state

        #region Update Helper

        /// <summary>
        /// retrieves the fob corecbject from the fob operator.
        /// precondition: FobOperator is successfully initialized.
        /// </summary>
        private ICoreObject FobCoreObject
        {
            get { return m_FobOperator.FobCore; }
        }

        /// <summary>
        /// retrieves the cid corecbject from the fob operator.
        /// precondition: FobOperator is successfully initialized.
        /// </summary>
        private ICoreObject CidObject
        {
            get { return m_FobOperator.CidCore; }
        }

        /// <summary>
        /// determinates if the fob referenced by fob operator is a
        /// cyclic interrupt organisation block.
        /// </summary>
        public bool FobSubtypeIsCyclicInterrupt
        {
            // True only when a block is linked and its core object can be wrapped as a cyclic
            // interrupt organisation block.
            get
            {
                if (!FobIsAvailable())
                {
                    return false;
                }

                IFCyclicInterruptOrganisationBlock fob;
                return FailsafeCoreObjectFactory.TryCreate(FobCoreObject, out fob);
            }
        }

        #endregion Update Helper

        #region Compuation Helper
        /// <summary>
        /// Unboxes the GUI value as int and compares it with the current cycle time; for example, a
        /// current value of 10000 and an input of 10000 return false.
        /// </summary>
        private bool IsSetRequired(object guiObject)
        {
            int guiObjectAsInt = (int)guiObject;
            // compare to last known value
            if ((int)m_Cycletime.GetValue() == guiObjectAsInt)
            {
                return false;
            }
            return true;
        }

        public override void Revalidate()
        {
            // Recomputes control state, then raises an update with AllReasonUpdateAllEventArgs
            // rather than the visualization-only update used by the event handlers.
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        #endregion Compuation Helper

        #region Logic Error Handling
        private void SoftIndicationUpdate()
        {
            RemoveSoftIndication();

            // Only cyclic interrupt blocks are checked, because only for them are the cycle time
            // and phase shift operators created.
            if(FobSubtypeIsCyclicInterrupt)
            {
                int cycleTime = (int)m_Cycletime.GetValue();
                int warnCycleTime = (int)m_RtgWarnCycletime.GetValue();
                int maxCycleTime = (int)m_RtgMaxCycletime.GetValue();
                int phaseShift = (int)m_Phaseshift.GetValue();

                // Flags a soft error when the cycle time exceeds the warning or maximum cycle
                // time, or is not above the phase shift; with warning 50000, maximum 100000 and
                // phase shift 0, 60000 is flagged, 0 is flagged since 0 <= 0, and 20000 passes.
                if (cycleTime > warnCycleTime ||
                    cycleTime > maxCycleTime ||
                    cycleTime <= phaseShift)
                {
                    SetSoftErrorIndication();
                }
            }
        }
        #endregion Logic Error Handling

        #region Command Operations

        private ICommand CommandChange(int cycletime)
        {
            // Builds the change command with runtime group, CPU, block and new cycle time, passing
            // RequiresInputValidation as false after the setter's own range check; the command
            // returned by Execute, not the created one, is passed back.
            ICommand command = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeFobCycletime");
            command.Arguments.Add("FRuntimegroup", FRuntimegroup);
            command.Arguments.Add("FCpu", FCpu);
            command.Arguments.Add("ArgumentFob", Fob);
            command.Arguments.Add("CycleTime", cycletime);
            command.Arguments.Add("RequiresInputValidation", false);
            command = SafetyView.CommandProcessor.Execute(command);
            return command;
        }

        #endregion Command Operations
    }
}
