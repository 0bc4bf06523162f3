/*
 * Read-only adapter that shows the CPU's ExecutionIntervalOB3x attribute for the block that calls
 * the runtime group's safety main block. The getter takes the caller's block number, reads a
 * block-number-to-interval dictionary from the hardware configuration info and returns the
 * matching entry, or -1 when any step fails. It pairs with another adapter through
 * IFirstSiblingAdapter, and IPropertyValidate lets that partner make it refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.UI.TypeConverters;



namespace Siemens.Welrator.Safety.UI.DataBinding
{
    class ExecutionTimeAdapter : BaseAdapter, IFirstSiblingAdapter, IPropertyValidate
    {
        private readonly IFCpu m_FCpu;
        private readonly IHwcnInfo m_FHwcnInfo;
        private IPropertyAdapter m_SiblingCyclicInterrupt;
        private TypeConverter m_TypeConverter;
        private readonly IFRuntimegroup m_FRuntimegroup;

        internal ExecutionTimeAdapter(IFCpu fCpu, IHwcnInfo hwcnInfo, IFRuntimegroup runtimeGroup)
        {
            m_FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            m_FHwcnInfo= hwcnInfo ?? throw new ArgumentNullException(nameof(hwcnInfo));
            m_FRuntimegroup = runtimeGroup ?? throw new ArgumentNullException(nameof(runtimeGroup));
        }

        protected override string PropertyName
        {
            get
            {
                return "ExecutionIntervalOB3x";
            }
        }

        protected override Type PropertyType
        {
            get
            {
                return typeof(UInt32);
            }
        }

        protected override Object PropertyValue
        {
            get
            {
                // Without a safety main caller there is no block number to look up, so the -1
                // fallback is returned directly.
                if (m_FRuntimegroup.MainBlocks.HasSafetyMainCaller)
                {
                    int mainBlockCallerNumber = m_FRuntimegroup.MainBlocks.SafetyMainCaller.BlockNumber;
                    SuccessCode success = SuccessCode.Error;
                    // success starts as Error, so the result is used only when GetCpuAttribute
                    // reports Success.
                    object executionTimes = m_FHwcnInfo.GetCpuAttribute(PropertyName, m_FCpu.ExtractEncapsulatedCoreObject(), ref success);
                    if (success == SuccessCode.Success)
                    {
                        // The attribute is expected as a dictionary keyed by block number; e.g.
                        // caller 30 with an entry for key 30 returns that entry's uint value.
                        Dictionary<int, UInt32> cpuExecutionTimesDictionay = executionTimes as Dictionary<int, uint>;
                        if (cpuExecutionTimesDictionay != null && cpuExecutionTimesDictionay.ContainsKey(mainBlockCallerNumber))
                        {
                            return cpuExecutionTimesDictionay[mainBlockCallerNumber];
                        }
                    }
                }
                // Fallback when there is no caller, the read fails, the result is not that
                // dictionary type, or it has no key for the caller.
                return -1;
            }
            set
            {
                throw new NotImplementedException("The property adapter is a read only adapter.");
            }
        }

        protected override bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                // Created on first access and reused afterwards.
                if (m_TypeConverter == null)
                {
                    m_TypeConverter = new ExecutionTimeConverter();
                }
                return m_TypeConverter;
            }
        }

        IPropertyAdapter IFirstSiblingAdapter.Sibling
        {
            get
            {
                return m_SiblingCyclicInterrupt;
            }

            set
            {
                // Linking is two-way: after storing the partner, this adapter sets itself as the
                // partner's sibling unless one is already set. The cast requires the partner to
                // implement IFirstSiblingAdapter.
                m_SiblingCyclicInterrupt = value;
                if (((IFirstSiblingAdapter)m_SiblingCyclicInterrupt).Sibling == null)
                {
                    ((IFirstSiblingAdapter)m_SiblingCyclicInterrupt).Sibling = this;
                }
            }
        }

        /// <summary>
        /// Only raises a change notification so the cell reads the current interval again; no check
        /// is made here.
        /// </summary>
        void IPropertyValidate.ValidateValue()
        {
            FirePropertyChanged();
        }
    }
}
