/*
 * Each CreateRole call returns a new transport-protocol role over the CPU common module given at
 * construction. All of those roles read and write the same attribute of that module.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>Hands out transport-protocol roles bound to one CPU common module.</summary>
    internal class SysLogTransportProtocolAccessRoleFactory : IRoleFactory<ISysLogTransportProtocolAccessRole>
    {
        private readonly IConfigBase m_CpuCommonModule;

        internal SysLogTransportProtocolAccessRoleFactory(IConfigBase cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public ISysLogTransportProtocolAccessRole CreateRole()
        {
            return new SysLogTransportProtocolAccessRole(m_CpuCommonModule);
        }
    }
}
