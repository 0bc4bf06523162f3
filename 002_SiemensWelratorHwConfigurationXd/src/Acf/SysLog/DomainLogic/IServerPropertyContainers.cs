/*
 * A property container that can also add a server from its domain object and delete a server given
 * by its property container.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface IServerPropertyContainers : IPropertyContainer
    {
        bool AddSysLogServer(ISysLogServer sysLogServer);
        bool DeleteSysLogServer(IPropertyContainer sysLogServer);
    }
}
