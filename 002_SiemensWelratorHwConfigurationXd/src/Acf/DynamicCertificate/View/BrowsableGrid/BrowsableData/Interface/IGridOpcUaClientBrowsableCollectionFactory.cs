using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface
{
    /// <summary>
    /// Interface for IGridOpcUaClientBrowsableCollectionFactory
    /// </summary>
    internal interface IGridOpcUaClientBrowsableCollectionFactory
    {
        /// <summary>
        /// Interface to create BrowsableCollection
        /// </summary>
        /// <param name="rowBlPropertyContainer">IPropertyContainer</param>
        /// <param name="browsableFactory">IGridOpcUaClientBrowsableFactory</param>
        /// <returns></returns>
        IBrowsableCollection CreateBrowsableCollection(IPropertyContainer rowBlPropertyContainer, IGridOpcUaClientBrowsableFactory browsableFactory);
    }
}
