/*
 * Exposes the role's integer TransportProtocol as a SysLogTransportProtocolTypes enum property on
 * the CPU common module's core object. TransportProtocolTypeConverter converts the value for
 * display and entry. The getter casts the stored int to the enum, and the setter unboxes the
 * incoming value back to int. There is no enable check: unlike the other syslog adapters, writes
 * go through even while logging is off. The adapter observes only the TransportProtocol attribute.
 * Other adapters read this same value to decide whether to accept certificate and auto-accept
 * writes.
 */
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class TransportProtocolPropertyAdapter
    {
        private readonly ISysLogTransportProtocolAccessRole m_SysLogRole;
        private readonly IConfigBase m_CpuCommonModule;
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>() { "TransportProtocol"
                                                                          };

        internal TransportProtocolPropertyAdapter(ISysLogTransportProtocolAccessRole sysLogRole, IConfigObject cpuCommonModule)
        {
            // Unlike the sibling adapters, this one stores the config object and resolves its
            // CoreObject each time an adapter is built.
            m_CpuCommonModule = cpuCommonModule.ConfigObject;
            m_SysLogRole = sysLogRole;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonModule.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(SysLogTransportProtocolTypes),
                GetHandler = GetTransportProtocolProperty,
                SetHandler = SetTransportProtocolProperty,
                TypeConverter = new TransportProtocolTypeConverter(),
                AttributesToObserve = m_AttributeObserve
            };
        }

        private object GetTransportProtocolProperty(PropertyAdapterBase propertyAdapter)
        {
            // Casting an int to an enum never checks whether the value is defined, so an unlisted
            // number comes back as a nameless enum value.
            return (SysLogTransportProtocolTypes)m_SysLogRole.TransportProtocol;
        }

        private void SetTransportProtocolProperty(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            // Unboxing to int works for a boxed int, or for a boxed enum whose underlying type is
            // int; any other type throws InvalidCastException.
            m_SysLogRole.TransportProtocol = (int)propertyValue;
        }
    }
}
