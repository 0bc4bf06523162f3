/*
 * Declares a lookup that returns property adapters for the requested names on a configuration
 * object, in a dictionary with string keys.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// Interface that registers Property Adapter names.
    /// </summary>
    internal interface IBLPropertyContainerManager
    {
        IDictionary<string, IPropertyAdapter> GetPropertyAdapters(IConfigBase configObject,
            IEnumerable<string> propertyNames);
    }
}
