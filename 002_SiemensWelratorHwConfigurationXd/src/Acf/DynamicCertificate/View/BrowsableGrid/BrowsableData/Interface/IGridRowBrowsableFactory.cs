using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface 
{
    /// <summary>
    /// Creates the browsable object for one grid row; the usage adapter is passed so each row can
    /// reach the shared certificate usage attribute.
    /// </summary>
    interface IGridRowBrowsableFactory
    {
        /// <summary>
        /// creates browsable interface for a grid row.
        /// </summary>
        /// <param name="rowBlPropertyContainer">BL propert container interface</param>
        /// <param name="usagePropertyAdapter">dynamic certificate grid usage attribute adapter.</param>
        /// <returns>IBrowsable</returns>
        IBrowsable CreateBrowsable(IPropertyContainer rowBlPropertyContainer, IPropertyAdapter usagePropertyAdapter);
    }
}
