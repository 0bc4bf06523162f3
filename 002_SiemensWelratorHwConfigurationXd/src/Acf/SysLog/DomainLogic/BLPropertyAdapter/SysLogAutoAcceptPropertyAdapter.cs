/*
 * Exposes the role's SysLogAutoAcceptEnabled flag as a bool property on the CPU core object. Reads
 * pass straight through. A write goes through two gates, each built from fresh role factories. The
 * write is dropped when the logging switch is off. It is also dropped unless the transport
 * protocol value is 1 or 2. No observed attributes are set on this adapter.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class SysLogAutoAcceptPropertyAdapter
    {
        private IConfigObject m_CpuCommonObject;

        private readonly ISysLogAutoAcceptClientRole m_SysLogRole;

        internal SysLogAutoAcceptPropertyAdapter(ISysLogAutoAcceptClientRole SysLogRole, IConfigObject cpuCommonObject)
        {
            m_CpuCommonObject = cpuCommonObject;
            m_SysLogRole = SysLogRole;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonObject.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                GetHandler = GetSysLogAutoAcceptClient,
                SetHandler = SetSysLogAutoAcceptClient,
                PropertyType = typeof(bool),
            };
        }

        private void SetSysLogAutoAcceptClient(PropertyAdapterBase adapter, object propertyValue)
        {
            // The factories are created on each write, so the enable flag and protocol are read
            // from the CPU object's current state rather than cached.
            IRoleFactory<ISysLogDataAccessRole> sysLogDataAccessRoleFactory = new
                       SysLogDataAccessRoleFactory(m_CpuCommonObject, new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject), new SysLogClientCertificateRoleFactory(m_CpuCommonObject));
            // enable auto accept only if Syslog plugin is enabled.
            bool isSysLogPluginEnabled = sysLogDataAccessRoleFactory.CreateRole().EnableSysLogLevel;
            if (!isSysLogPluginEnabled)
            {
                return;
            }
            IRoleFactory<ISysLogTransportProtocolAccessRole> sysLogTransportProtocolFactory = new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject);
            var SysLogTransportProtocol = sysLogTransportProtocolFactory.CreateRole();
            // Any protocol value other than 1 or 2, for example 0, leaves the stored flag
            // unchanged without raising an error.
            if (SysLogTransportProtocol.TransportProtocol == 1 || SysLogTransportProtocol.TransportProtocol == 2)
            {         
                // Unboxing cast: only a boxed bool is accepted, and other types throw.
                m_SysLogRole.SysLogAutoAcceptEnabled = (bool)propertyValue;
            }
        }

        private object GetSysLogAutoAcceptClient(PropertyAdapterBase adapter)
        {       
            // Reads are not gated; the stored value is returned even while logging is disabled.
            return m_SysLogRole.SysLogAutoAcceptEnabled;
        }
    }
}
