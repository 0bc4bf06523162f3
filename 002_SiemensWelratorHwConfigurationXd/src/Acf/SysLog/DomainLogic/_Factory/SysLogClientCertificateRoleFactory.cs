using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory
{
    /// <summary>
    /// Hands out client-certificate roles bound to one CPU common module; each CreateRole call
    /// returns a fresh role over that same module.
    /// </summary>
    internal class SysLogClientCertificateRoleFactory : IRoleFactory<ISysLogClientCertificateRole>
    {
        internal SysLogClientCertificateRoleFactory(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        ISysLogClientCertificateRole IRoleFactory<ISysLogClientCertificateRole>.CreateRole()
        {
            return new SysLogClientCertificateAccessRole(m_CpuCommonModule);
        }

        private readonly IConfigObject m_CpuCommonModule;
    }
}
