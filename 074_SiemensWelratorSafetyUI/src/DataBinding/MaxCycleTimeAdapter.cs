/*
 * Editable adapter for the maximum cycle time of a safety runtime group. Reads come straight from
 * the group's main blocks, and writes run a command through the command processor, with this
 * adapter's own change subscriptions removed while it runs and restored afterwards. Validation
 * checks the input against the min/max range given at construction and warns when it is below the
 * execution time read from the sibling adapter, which also seeds the list of standard values.
 * Changes to the CPU's execution interval or time scale attributes raise a property change, so the
 * warning is evaluated again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.TypeConverters;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.Safety.UI.DataBinding
{
    class MaxCycleTimeAdapter : BaseAdapter, IStandardValues, IFirstSiblingAdapter, IPropertyValidate
    {
        private readonly ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Inclusive bounds used by ValidateValue and passed into the out-of-range message.
        /// </summary>
        private readonly int m_MaximumCycletime;
        private readonly int m_MinimumCycletime;
        private readonly IFCpu m_FCpu;
        private readonly IFailsafeAttributeChangedProvider m_AttributeChangedProvider;
        private CycleTimeConverter m_TypeConverter;
        /// <summary>
        /// Set through IFirstSiblingAdapter; while it is null, GetExecutionTime falls back to 100
        /// and validation skips the warning.
        /// </summary>
        private IPropertyAdapter m_SiblingExecutionTimeAdapter;
        private readonly IFRuntimegroup m_FRuntimegroup;

        internal MaxCycleTimeAdapter(ICommandProcessor commandProcessor, IFCpu fCpu, int maximumCycletime, int minimumCycletime, IFailsafeAttributeChangedProvider failsafeAttributeChangedProvider, IFRuntimegroup fRuntimegroup)
        {
            m_CommandProcessor = commandProcessor;
            m_MaximumCycletime = maximumCycletime;
            m_MinimumCycletime = minimumCycletime;
            m_AttributeChangedProvider = failsafeAttributeChangedProvider;
            m_FCpu = fCpu;
            m_FRuntimegroup = fRuntimegroup;

            // Both subscriptions made here are undone in Dispose; the setter drops and re-adds
            // them around its command.
            SubscribeBaseAdapterEvent(PropertyName, m_FRuntimegroup.ExtractEncapsulatedCoreObject());
            RegisterExecutionTimeChangedEvent();
        }

        protected override string PropertyName
        {
            get
            {
                // Qualified with the attribute-set type name; the same string is the key for
                // subscribing to the runtime group's changes.
                return typeof(IRuntimegroupInfo).FullName + "." + "MaxCycleTime";
            }
        }

        protected override Type PropertyType
        {
            get
            {
                return typeof(int);
            }
        }

        protected override object PropertyValue
        {
            get
            {
                return m_FRuntimegroup.MainBlocks.MaxCycleTime;
            }
            set
            {
                // Without a command processor the write is ignored.
                if (m_CommandProcessor != null)
                {
                    // Only runs a command when a safety main caller exists and the value actually
                    // differs; (int)value throws if value is not a boxed int.
                    if (m_FRuntimegroup.MainBlocks.HasSafetyMainCaller && m_FRuntimegroup.MainBlocks.MaxCycleTime != (int)value)
                    {
                        // Detached first so the attribute change made by the command is not
                        // reported back here while it runs; at most one notification is raised
                        // below.
                        UnsubscribeBaseAdapterEvent(PropertyName, m_FRuntimegroup.ExtractEncapsulatedCoreObject());
                        UnregisterExecutionTimeChangedEvent();

                        ICommand command = m_CommandProcessor.CreateCommand("S7FP.ChangeRuntimegroupMaxCycletime");
                        command.Arguments.Add("MaxCycleTime", (int)value);
                        command.Arguments.Add("RuntimegroupInfo", m_FRuntimegroup.ExtractEncapsulatedCoreObject().GetAttributeSet<IRuntimegroupInfo>());
                        command.Arguments.Add("ControllerTarget", m_FCpu.ExtractEncapsulatedCoreObject());
                        command.Arguments.Add("RequiresInputValidation", false);

                        try
                        {
                            command = m_CommandProcessor.Execute(command);
                        }
                        finally
                        {
                            // Runs even when Execute throws, so the adapter keeps following later
                            // changes.
                            SubscribeBaseAdapterEvent(PropertyName, m_FRuntimegroup.ExtractEncapsulatedCoreObject());
                            RegisterExecutionTimeChangedEvent();
                        }

                        // Raises a single change only when IsUIUpdateNeeded reports that the
                        // executed command calls for it.
                        if (IsUIUpdateNeeded(command))
                        {
                            FirePropertyChanged();
                        }
                    }
                }
            }
        }

        protected override bool ReadOnly
        {
            get
            {
                return false;
            }
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                if (m_TypeConverter == null)
                {
                    m_TypeConverter = new UI.TypeConverters.CycleTimeConverter();
                }
                return m_TypeConverter;
            }
        }


        protected override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Parses the text form, so both boxed ints and numeric strings are accepted.
            bool isIntValue = int.TryParse(inputValue.ToString(), out int cyclicTime);
            // Error case: not an integer, exactly -1, or outside the range; e.g. with a minimum of
            // 1 and a maximum of 20000, input 25000 fails here, and -1 fails even inside the
            // range.
            if (!isIntValue || cyclicTime == -1 || (isIntValue && (cyclicTime < m_MinimumCycletime || cyclicTime > m_MaximumCycletime)))
            {
                errorInfo.ErrorDescription = new MultiLanguageString("MsgOutOfRange", typeof(ClassicRuntimegroupLeaf), m_MinimumCycletime, m_MaximumCycletime).ToString();
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }

            // A warning, but still returns false; e.g. a sibling execution time of 300 with input
            // 200 warns, while input 300 passes.
            if (GetExecutionTime(out uint executionTime) && cyclicTime < executionTime)
            {
                errorInfo.ErrorState = ErrorState.Warning;
                errorInfo.ErrorDescription = new MultiLanguageString("MsgErrorMaximumCycleTime", typeof(ClassicRuntimegroupLeaf)).ToString();
                return false;
            }

            errorInfo.ErrorDescription = String.Empty;
            errorInfo.ErrorState = ErrorState.NoError;
            return true;
        }

        #region IStandardValues
        IList IStandardValues.GetStandardValues()
        {
            var listValues = new List<int>();

            // The result is ignored: without a sibling value the list starts at the default of
            // 100.
            GetExecutionTime(out uint executionTime);
            // Yields eleven values from the execution time up to 1000 above it, 100 apart; e.g.
            // 300 gives 300, 400, up to 1300.
            for (int i = (int)executionTime; i <= (int)(executionTime + 1000); i += 100)
            {
                listValues.Add(i);
            }

            return listValues;
        }
        #endregion

        #region IPropertySibling

        /// <summary>
        /// Only stores the partner and does not set itself as the partner's sibling;
        /// ExecutionTimeAdapter's setter creates the link in both directions.
        /// </summary>
        IPropertyAdapter IFirstSiblingAdapter.Sibling
        {
            get
            {
                return m_SiblingExecutionTimeAdapter;
            }
            set
            {
                m_SiblingExecutionTimeAdapter = value;
            }
        }


        void IPropertyValidate.ValidateValue()
        {
            FirePropertyChanged();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Skips the runtime-group unsubscribe when the group is no longer valid,
                    // because its core object is needed for that call.
                    if (m_FRuntimegroup.IsValid)
                    {
                        UnsubscribeBaseAdapterEvent(PropertyName, m_FRuntimegroup.ExtractEncapsulatedCoreObject());
                    }
                    UnregisterExecutionTimeChangedEvent();
                }
            }
            finally
            {
                // base.Dispose runs even when unsubscribing throws.
                base.Dispose(disposing);
            }
        }

        // AttributeChanged for Execution Time
        private void RegisterExecutionTimeChangedEvent()
        {
            if (m_AttributeChangedProvider != null)
            {
                // One callback is registered for both attribute names; the final argument is
                // passed through to the provider.
                m_AttributeChangedProvider.RegisterAttributeChangedCallback(ExecutionTimeChanged, new string[] { "ExecutionIntervalOB3x", "TimeScaleOB3x" }, true);
            }
        }

        private void UnregisterExecutionTimeChangedEvent()
        {
            if (m_AttributeChangedProvider != null)
            {
                // Removes the callback for each name separately, matching the two names registered
                // above.
                m_AttributeChangedProvider.UnRegisterAttributeChangedCallback(ExecutionTimeChanged, "ExecutionIntervalOB3x");
                m_AttributeChangedProvider.UnRegisterAttributeChangedCallback(ExecutionTimeChanged, "TimeScaleOB3x");
            }
        }

        private void ExecutionTimeChanged(ICoreObject controllerTarget, ICoreObject modul, AttributeChangedArgs args)
        {
            // The provider reports changes for any controller; only changes on this adapter's CPU
            // trigger a refresh.
            if (controllerTarget.Equals(m_FCpu.ExtractEncapsulatedCoreObject()))
            {
                FirePropertyChanged();
            }
        }

        private bool GetExecutionTime(out uint executionTime)
        {
            // 100 is kept, and false returned, unless the sibling supplies a uint.
            // ExecutionTimeAdapter's -1 fallback is a boxed int, so it also leaves the default in
            // place.
            executionTime = 100;
            
            if (m_SiblingExecutionTimeAdapter != null)
            {
                object value = m_SiblingExecutionTimeAdapter.PropertyValue;
                if (value is uint)
                {
                    uint siblingValue = (uint)value;
                    executionTime = siblingValue;
                    return true;
                }
            }
            return false;
        }
    }
}
