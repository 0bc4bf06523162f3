/*
 * Exposes the role's EnableSysLogLevel flag as a bool property on the core object of the CPU
 * common module. GetPropertyAdapter creates a fresh ThinPropertyAdapter per call. Its get and set
 * handlers pass straight through to the role. It observes only the EnableSystemLogging attribute.
 * Other syslog adapters read this same flag and ignore their writes when it is false.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class EnableSysLogPropertyAdapter
    {
        private readonly ISysLogDataAccessRole m_SysLogRole;
        private readonly ICoreObject m_CpuCommonModule;
        /// <summary>
        /// Only this attribute is observed, so the adapter is listed for changes to the logging
        /// switch alone.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>() { "EnableSystemLogging"
                                                                          };
        internal EnableSysLogPropertyAdapter(ISysLogDataAccessRole SysLogRole, IConfigObject cpuCommonModule)
        {
            m_SysLogRole = SysLogRole;
            m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(bool),
                GetHandler = GetEnableSysLogState,
                SetHandler = SetEnableSysLogState,
                AttributesToObserve = m_AttributeObserve
            };
        }

        private object GetEnableSysLogState(PropertyAdapterBase propertyAdapter)
        {
            return m_SysLogRole.EnableSysLogLevel;
        }

        private void SetEnableSysLogState(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            // Convert.ToBoolean accepts a bool, the strings "True" and "False" in any casing, or a
            // number, where nonzero means true. A null value gives false. This is more lenient
            // than the strict unboxing casts used by the other adapters.
            m_SysLogRole.EnableSysLogLevel = System.Convert.ToBoolean(propertyValue);
        }
    }
}
