/*
 * Builds the property adapters for one server, keyed by name, from the server role and the server
 * itself.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface IServerInfoAdapterFactory
    {
        IDictionary<string,IPropertyAdapter> GetServerInfoAdapters(ISysLogServerRole sysLogServerRole, ISysLogServer sysLogServer);
    }
}
