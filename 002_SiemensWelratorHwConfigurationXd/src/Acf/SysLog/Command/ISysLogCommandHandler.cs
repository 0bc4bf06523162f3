/*
 * Runs a get-properties command for the named properties and returns the results as a property
 * container.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command
{
     interface ISysLogCommandHandler
    {
         IPropertyContainer CallCommandGetProperties(IEnumerable<string> selectedProperties);
    }   
}
