using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// Hands out the system-logging switch of one CPU common module. Callers hand it the factories of the
    /// transport-protocol and client-certificate roles of the same module; the switch reads and writes only its
    /// own attribute.
    /// </summary>
    internal class SysLogDataAccessRoleFactory : IRoleFactory<ISysLogDataAccessRole>
    {
        private readonly IConfigBase m_CpuCommonModule;

        internal SysLogDataAccessRoleFactory(IConfigBase cpuCommonModule, IRoleFactory<ISysLogTransportProtocolAccessRole> transportProtocolRoleFactory,
            IRoleFactory<ISysLogClientCertificateRole> clientCertificateRoleFactory)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public ISysLogDataAccessRole CreateRole()
        {
            return new SysLogDataAccessRole(m_CpuCommonModule);
        }
    }
}
