/*
 * Creates trusted-certificate access roles for one CPU configuration object.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory
{
    internal class SysLogTrustedCertificateRoleFactory : IRoleFactory<ISysLogTrustedCertificateAccessRole>
    {
        internal SysLogTrustedCertificateRoleFactory(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        ISysLogTrustedCertificateAccessRole IRoleFactory<ISysLogTrustedCertificateAccessRole>.CreateRole()
        {
            // Each call returns a new role over the same stored object, so the handler gets a
            // fresh role for every build; the object is not null-checked.
            return new SysLogTrustedCertificateAccessRole(m_CpuCommonModule);
        }

        private readonly IConfigObject m_CpuCommonModule;
    }
}
