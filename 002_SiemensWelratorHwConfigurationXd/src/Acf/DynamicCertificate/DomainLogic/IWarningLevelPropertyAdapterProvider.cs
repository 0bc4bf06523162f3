using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// Warning Level Property Adapter provider.
    /// </summary>
    interface IWarningLevelPropertyAdapterProvider
    {
        /// <summary>
        /// Returns Property Adapter.
        /// </summary>
        /// <param name="propertyName">Property Name.</param>
        /// <returns></returns>
        IPropertyAdapter GetPropertyAdapter(string propertyName);
    }
}
