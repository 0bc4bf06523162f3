using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// The OPC UA client rows of the certificate grid: one row per client folder of the container (each a property
    /// container of the folder's settings), made by the row factory. Filled once.
    /// </summary>
    internal class OpcUaClientBrowsableCollection : BrowsableCollection
    {
        internal OpcUaClientBrowsableCollection(IPropertyContainer rowBlPropertyContainer, IGridOpcUaClientBrowsableFactory browsableFactory)
            : base(BrowsableCollectionBehavior.Dynamic)
        {
            if (rowBlPropertyContainer == null || browsableFactory == null)
            {
                return;
            }
            foreach (string propertyName in rowBlPropertyContainer.Properties)
            {
                if (rowBlPropertyContainer[propertyName] is IPropertyContainer clientContainer)
                {
                    Add(browsableFactory.CreateBrowsable(clientContainer));
                }
            }
        }
    }
}
