/*
 * Declares listing of all property adapter names and lookup of an adapter by name.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Openness
{
    internal interface IEomPropertyAdapterFactory
    {
        IEnumerable<string> GetAllPropertyAdapterNames();
        IPropertyAdapter GetPropertyAdapter(string name);
    }
}
