using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// A cell of the certificate configuration grid: forwards to the row's adapter of the property and is enabled only
    /// while dynamic certificates are used (the usage adapter holds true; with none given, as the row's adapter says).
    /// </summary>
    internal class DynamicConfiguratonCellAdapter : CertificateUsageUiAdapterBase
    {
        internal DynamicConfiguratonCellAdapter(IPropertyAdapter cellPropertyAdapter, IPropertyAdapter certificateUsagePropertyAdapter)
            : base(cellPropertyAdapter, new[] { certificateUsagePropertyAdapter })
        {
        }
    }
}
