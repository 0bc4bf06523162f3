using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess
{
    /// <summary>
    /// Hands out the communication roles of one CPU common module; each call gives a new role.
    /// </summary>
    internal class OMSCommunicationRoleFactory : IRoleFactory<IOMSCommunicationRole>
    {
        private readonly IConfigBase m_CpuCommonModule;

        internal OMSCommunicationRoleFactory(IConfigBase cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        IOMSCommunicationRole IRoleFactory<IOMSCommunicationRole>.CreateRole()
        {
            return new OMSCommunicationRole(m_CpuCommonModule);
        }
    }
}
