using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command
{
    /// <summary>
    /// The common command that deletes syslog servers of a CPU common module.
    /// </summary>
    internal interface ISysLogServersDeleteCommand : IBaseCommand
    {
        void DeleteSysLogServers(ICoreObject cpuCommonModule, IList<ISysLogServer> sysLogServers);
    }
}
