using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Hands out warning level roles bound to one CPU common module; each call gives a new role.
    /// </summary>
    internal class WarningLevelRoleFactory : IRoleFactory<IWarningLevelRole>
    {
        private readonly IConfigObject m_CpuCommonModule;

        internal WarningLevelRoleFactory(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        IWarningLevelRole IRoleFactory<IWarningLevelRole>.CreateRole()
        {
            return new WarningLevelRole(m_CpuCommonModule);
        }
    }
}
