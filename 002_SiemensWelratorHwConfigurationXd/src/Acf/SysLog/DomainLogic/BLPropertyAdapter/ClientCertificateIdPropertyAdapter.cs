/*
 * Exposes the client certificate id of the syslog role as a uint property. The property is bound
 * to the core object of the CPU common module. Each GetPropertyAdapter call builds a new
 * ThinPropertyAdapter whose get and set handlers read and write the role's ClientCertificate. The
 * adapter observes both the certificate id attribute and the logging enable attribute. No enable
 * or protocol check is done on writes here.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class ClientCertificateIdPropertyAdapter
    {
        private readonly ISysLogClientCertificateRole m_SysLogRole;
        private readonly ICoreObject m_CpuCommonModule;
        /// <summary>
        /// Names of the attributes the adapter is told to observe; both the certificate id and the
        /// logging switch are listed.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>() { "SysLogClientCertificateId",
            "EnableSystemLogging"
             };

        internal ClientCertificateIdPropertyAdapter(ISysLogClientCertificateRole SysLogRole, IConfigObject cpuCommonModule)
        {
            m_SysLogRole = SysLogRole;
            // The core object is resolved once at construction and reused by every adapter this
            // instance creates.
            m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // A new adapter is created on every call; adapters for different property names all
            // share the same role and observe list.
            return new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(uint),
                GetHandler = GetClientCertificateProperty,
                SetHandler = SetClientCertificateProperty,
                AttributesToObserve = m_AttributeObserve
            };
        }

        private object GetClientCertificateProperty(PropertyAdapterBase propertyAdapter)
        {
            return m_SysLogRole.ClientCertificate;
        }

        private void SetClientCertificateProperty(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            // Unboxing cast: the value must be a boxed uint, and any other type, including int or
            // null, throws.
            m_SysLogRole.ClientCertificate = (uint)propertyValue;
        }
    }
}
