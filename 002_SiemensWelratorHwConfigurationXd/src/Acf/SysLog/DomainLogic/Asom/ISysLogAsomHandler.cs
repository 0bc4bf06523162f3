/*
 * Gets the syslog container, and sets one from online data, returning a bool result.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    interface ISysLogAsomHandler
    {
        ISysLogContainer GetSysLogContainer();
        bool SetSysLogContainer(ISysLogContainer onlineSysLogDataContainer);
    }
}
