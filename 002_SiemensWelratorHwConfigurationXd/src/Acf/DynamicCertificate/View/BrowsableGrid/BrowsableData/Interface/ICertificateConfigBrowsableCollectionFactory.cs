using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface 
{
    /// <summary>
    /// Builds the browsable collection for the certificate configuration grid from a business-logic
    /// property container, a row factory and the usage adapter.
    /// </summary>
    interface ICertificateConfigBrowsableCollectionFactory
    {
        /// <summary>
        /// creates browsable collection interface 
        /// </summary>
        /// <param name="blPropertyContainer">BL property container interface</param>        
        /// <param name="browsableFactory">browsable factory interface</param>
        /// <param name="certificateUsageAdapter">certificate usage property adapter</param>
        /// <returns>the browsable collection</returns>
        BrowsableCollection CreateBrowsableCollection(IPropertyContainer blPropertyContainer, 
            IGridRowBrowsableFactory browsableFactory, IPropertyAdapter certificateUsageAdapter);
    }
}
