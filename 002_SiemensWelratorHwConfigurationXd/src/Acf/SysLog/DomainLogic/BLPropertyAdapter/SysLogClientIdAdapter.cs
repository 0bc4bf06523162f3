/*
 * Exposes the role's ClientCertificate as a uint property on the CPU core object. Reads pass
 * straight through. A write is kept only when two conditions hold. The logging switch, read
 * through a freshly built data access role, must be on. The transport protocol must equal 1.
 * Otherwise the write is dropped silently. This adapter sets no observed attributes, unlike
 * ClientCertificateIdPropertyAdapter, which writes the same role property without any gates.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class SysLogClientIdAdapter
    {
        private IConfigObject m_CpuCommonObject;

        private readonly ISysLogClientCertificateRole m_SysLogRole;

        internal SysLogClientIdAdapter(ISysLogClientCertificateRole sysLogRole, IConfigObject cpuCommonObject)
        {
            m_CpuCommonObject = cpuCommonObject;
            m_SysLogRole = sysLogRole;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonObject.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                GetHandler = GetSysLogClientCertificateId,
                SetHandler = SetSysLogClientCertificateId,
                PropertyType = typeof(uint),
            };
        }

        private void SetSysLogClientCertificateId(PropertyAdapterBase adapter, object propertyValue)
        {
            IRoleFactory<ISysLogDataAccessRole> sysLogDataAccessRoleFactory = new
                       SysLogDataAccessRoleFactory(m_CpuCommonObject, new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject), new SysLogClientCertificateRoleFactory(m_CpuCommonObject));
            // A new factory chain is built per write, so the current enable state is used.
            bool isSysLogPluginEnabled = sysLogDataAccessRoleFactory.CreateRole().EnableSysLogLevel;

            if (!isSysLogPluginEnabled)
            {
                return;
            }

            // The cast runs before the protocol check, so a value that is not a boxed uint throws
            // even when protocol 2 would have dropped it.
            uint certificateValue = (uint)propertyValue;
            IRoleFactory<ISysLogTransportProtocolAccessRole> SystemLogTransportProtocolFactory = new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject);
            var SystemLogTransportProtocol = SystemLogTransportProtocolFactory.CreateRole();
            // Only protocol 1 is accepted here, narrower than the 1 or 2 accepted by the
            // auto-accept adapter.
            if (SystemLogTransportProtocol.TransportProtocol == 1)
            {
                m_SysLogRole.ClientCertificate = certificateValue;
            }
        }

        private object GetSysLogClientCertificateId(PropertyAdapterBase adapter)
        {
            // The getter returns the stored id regardless of the logging or protocol state.
            return m_SysLogRole.ClientCertificate;
        }
    }
}
