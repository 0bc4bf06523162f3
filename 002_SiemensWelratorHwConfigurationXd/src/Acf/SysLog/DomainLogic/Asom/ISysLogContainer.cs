/*
 * Syslog container model: logging and auto-accept switches, a read-only params ident, and a name.
 * Caches and servers are exposed only as enumerations and are added through bool-returning
 * methods.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    interface ISysLogContainer
    {
        bool IsLoggingEnabled { get; set; }
        byte[] ParamsIdent { get; }
        bool IsSysLogAutoAcceptEnabled { get; set; }
        IEnumerable<ISysLogCache> SysLogCaches { get; }
        IEnumerable<ISysLogAsomServer> SysLogServers { get; }
        bool AddSysLogCache(ISysLogCache sysLogCache);
        bool AddSysLogServer(ISysLogAsomServer sysLogServer);
        string Name { get; }
    }

    /// <summary>
    /// InValid is 0, so a default TransportType reads as InValid.
    /// </summary>
    enum TransportType
    {
        InValid=0,
        UDP= 1,
        TLS_V1_3=2
    }
}
