/*
 * SetSysLogCache writes a syslog server store and GetSysLogServerStore reads one back.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    interface ISysLogDataAccess
    {
        void SetSysLogCache(ISysLogServerStore sysLogServerStore);
        ISysLogServerStore GetSysLogServerStore();
    }
}
