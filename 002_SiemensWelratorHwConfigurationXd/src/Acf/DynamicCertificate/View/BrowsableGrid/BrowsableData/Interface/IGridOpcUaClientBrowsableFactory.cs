using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface 
{
    /// <summary>
    /// Interface to create the IBrowsable
    /// </summary>
    internal interface IGridOpcUaClientBrowsableFactory
    {
        /// <summary>
        /// Interface to create the IBrowsable
        /// </summary>
        /// <param name="rowBlPropertyContainer">IPropertyContainer</param>
        /// <returns></returns>
        IBrowsable CreateBrowsable(IPropertyContainer rowBlPropertyContainer);
    }
}
