using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// Interface that registers Property Adapter names.
    /// </summary>
    internal interface ICommunicationPropertyAdapter
    {
        /// <summary>
        /// Returns the adapter for the named property.
        /// </summary>
        IPropertyAdapter GetPropertyAdapter(string propertyName);
    }
}
