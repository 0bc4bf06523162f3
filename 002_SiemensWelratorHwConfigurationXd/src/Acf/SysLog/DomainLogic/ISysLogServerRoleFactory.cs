/*
 * Creates an ISysLogServerRole through a parameterless method.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface ISysLogServerRoleFactory
    {
        ISysLogServerRole CreateSysLogServerRole();
    }
}
