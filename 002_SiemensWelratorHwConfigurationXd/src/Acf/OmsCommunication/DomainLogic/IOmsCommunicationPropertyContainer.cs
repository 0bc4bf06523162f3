/*
 * Declares a lookup that maps the requested property names to configuration property adapters in a
 * dictionary.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// Interface that registers Property Adapter names.
    /// </summary>
    internal interface IOmsCommunicationPropertyContainer
    {
        IDictionary<string, IPropertyAdapter> GetConfigPropertyAdapters(
            IEnumerable<string> propertyNames);
    }
}
