/*
 * Returns a server's property adapters as an indexed list.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface IServerInfoAdapters
    {
        IList<IPropertyAdapter> GetPropertyAdapters();
    }
}
