/*
 * Returns a certificate property adapter by name and lists the available adapter names.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface
{
    interface ISysLogCertiticateEomAdapterFactory
    {
        IPropertyAdapter GetPropertyAdapter(string name);
        IEnumerable<String> GetAllPropertyAdapterNames();
    }
}
