using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command
{
    /// <summary>
    /// The common command that adds a syslog server (address and port) to a CPU common module.
    /// </summary>
    internal interface ISysLogServerAddCommand : IBaseCommand
    {
        ISysLogServerAddCommandItem AddSysLogServer(ICoreObject cpuCommonModule, string address, string port);
    }
}
