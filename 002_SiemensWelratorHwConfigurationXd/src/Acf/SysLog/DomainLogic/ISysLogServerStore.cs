/*
 * Server collection with a count, an enumeration, and add, remove and update methods that return
 * bool results.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface ISysLogServerStore
    {
        int Count { get; }
        IEnumerable<ISysLogServer> SysLogServers { get; }
        bool AddSysLogServer(ISysLogServer sysLogServer);
        bool RemoveSysLogServer(ISysLogServer sysLogServer);
        bool UpdateSysLogServer(ISysLogServer sysLogServer);
    }
}
