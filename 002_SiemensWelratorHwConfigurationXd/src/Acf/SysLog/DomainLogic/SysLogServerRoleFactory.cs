using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// Hands out the server list role of one CPU common module over the given data access.
    /// </summary>
    internal class SysLogServerRoleFactory : ISysLogServerRoleFactory
    {
        private readonly IConfigObject m_ConfigObject;
        private readonly ISysLogDataAccess m_SysLogDataAccess;

        internal SysLogServerRoleFactory(IConfigObject configObject, ISysLogDataAccess sysLogDataAccess)
        {
            m_ConfigObject = configObject;
            m_SysLogDataAccess = sysLogDataAccess;
        }

        ISysLogServerRole ISysLogServerRoleFactory.CreateSysLogServerRole()
        {
            return new SysLogServerRole(m_ConfigObject, m_SysLogDataAccess);
        }
    }
}
