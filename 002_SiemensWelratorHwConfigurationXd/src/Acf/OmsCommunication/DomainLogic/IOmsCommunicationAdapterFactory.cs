using Siemens.Automation.Basics.DataBinding;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// Factory for creation of IPropertyAdapter for Oms Communication feature.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "Keep OMS BL adapter in sync with BL adapter.")]
    internal interface IOmsCommunicationAdapterFactory
    {
        /// <summary>
        /// Returns the business-logic adapter for the named property.
        /// </summary>
        IPropertyAdapter GetPropertyAdapter(string propertyName);
    }
}
