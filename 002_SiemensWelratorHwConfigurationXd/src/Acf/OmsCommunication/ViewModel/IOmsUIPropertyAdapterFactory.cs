using Siemens.Automation.Basics.DataBinding;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// Factory for creation of IPropertyAdapter for Oms Communication UI feature.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "Keep in sync for OMS UI adapter factory.")]
    internal interface IOmsUIPropertyAdapterFactory
    {
        /// <summary>
        /// Builds the UI adapter for the name over the given container.
        /// </summary>
        IPropertyAdapter GetPropertyAdapter(string adapterName, IPropertyContainer propertyContainer);
    }
}
