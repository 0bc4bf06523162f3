/*
 * Read-only enumeration of syslog servers, plus add, update and delete operations that each return
 * a bool result for the caller to check.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    interface ISysLogServerRole
    {
        IEnumerable<ISysLogServer> SysLogServers { get; }
        bool AddSysLogServer(ISysLogServer sysLogServer);
        bool UpdateSysLogServer(ISysLogServer sysLogServer);
        bool DeleteSysLogServer(ISysLogServer sysLogServer);
    }
}
