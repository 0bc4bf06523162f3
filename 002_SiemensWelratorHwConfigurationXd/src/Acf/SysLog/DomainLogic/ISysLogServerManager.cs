/*
 * Provides an enable adapter, a browsable server collection, adding a default server, deleting
 * selected rows by their property containers, and listing servers. It is IDisposable, so whoever
 * owns it must dispose it.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface ISysLogServerManager : IDisposable
    {
        IPropertyAdapter EnableSysLogPropertyAdapter { get;}
        bool AddDefaultSysLogServer();
        IBrowsableCollection SysLogBrowsableCollection { get; }
        bool DeleteSysLogServer(IList<IPropertyContainer> sysLogServerBrowsables);
        IEnumerable<ISysLogServer> GetSysLogServers();
    }
}
