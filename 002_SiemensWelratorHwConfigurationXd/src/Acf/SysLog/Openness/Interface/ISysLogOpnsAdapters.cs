/*
 * Exposes a sequence of property adapters as one read-only enumerable.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface
{
    interface ISysLogOpnsAdapters
    {
        IEnumerable<IPropertyAdapter> PropertyAdapters { get; }
    }
}
