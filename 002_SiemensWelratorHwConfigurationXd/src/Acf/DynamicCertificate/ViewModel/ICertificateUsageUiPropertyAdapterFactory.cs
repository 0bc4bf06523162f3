using Siemens.Automation.Basics.DataBinding;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel 
{
    /// <summary>
    /// Wraps a business-logic adapter in a UI adapter; the dependent adapters are the ones that
    /// also need refreshing when it changes.
    /// </summary>
    interface ICertificateUsageUiPropertyAdapterFactory
    {
        /// <summary>
        /// Creates and returns the UI property adapter for dynamic certificate usage.
        /// </summary>
        /// <param name="blPropertyAdapter"></param>
        /// <param name="dependentPropertyAdapters"></param>
        /// <returns></returns>
        IPropertyAdapter CreatePropertyAdapter(IPropertyAdapter blPropertyAdapter, IEnumerable<IPropertyAdapter> dependentPropertyAdapters);
    }
}
