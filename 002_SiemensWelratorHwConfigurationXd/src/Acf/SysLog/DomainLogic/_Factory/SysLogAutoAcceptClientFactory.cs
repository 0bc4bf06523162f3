using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory
{
    /// <summary>
    /// Hands out auto-accept-client roles bound to one CPU common module; each CreateRole call
    /// returns a fresh role over that same module.
    /// </summary>
    internal class SysLogAutoAcceptClientFactory : IRoleFactory<ISysLogAutoAcceptClientRole>
    {
        internal SysLogAutoAcceptClientFactory(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        ISysLogAutoAcceptClientRole IRoleFactory<ISysLogAutoAcceptClientRole>.CreateRole()
        {
            return new SysLogAutoAcceptClientRole(m_CpuCommonModule);
        }

        private readonly IConfigObject m_CpuCommonModule;
    }
}
