/*
 * Builds a master secret role for one CPU common module. Each call creates a new PKI container
 * role over the same module, so roles share no container state.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess
{
    internal class MasterSecretRoleFactory : IMasterSecretRoleFactory
    {
        private readonly IConfigObject m_CpuCommonModule;

        public MasterSecretRoleFactory(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }
        IMasterSecretRole IMasterSecretRoleFactory.CreateMasterSecretRole()
        {
            return new MasterSecretRole(new MasterSecretPkiContainerRole(m_CpuCommonModule), m_CpuCommonModule);
        }
    }

}
