using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// The rows of the certificate configuration grid: one row per entry of the configuration container (a module's
    /// certificate service), each made by the row factory with the usage adapter its cells depend on. Filled once.
    /// </summary>
    internal class CertificateConfigBrowsableCollection : BrowsableCollection
    {
        internal CertificateConfigBrowsableCollection(IPropertyContainer blPropertyContainer, IGridRowBrowsableFactory browsableFactory, IPropertyAdapter certificateUsageAdapter)
        {
            if (blPropertyContainer == null || browsableFactory == null)
            {
                return;
            }
            foreach (string propertyName in blPropertyContainer.Properties)
            {
                if (blPropertyContainer[propertyName] is IPropertyContainer rowContainer)
                {
                    Add(browsableFactory.CreateBrowsable(rowContainer, certificateUsageAdapter));
                }
            }
        }
    }
}
