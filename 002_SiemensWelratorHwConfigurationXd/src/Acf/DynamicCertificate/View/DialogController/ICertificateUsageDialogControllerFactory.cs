using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController 
{
    /// <summary>
    /// ICertificateUsageDialogControllerFactory to create Dialog controller.
    /// </summary>
    internal interface ICertificateUsageDialogControllerFactory
    {
        /// <summary>
        /// Creates and Returns Dynamic certificate usage dialog controller.
        /// </summary>
        /// <returns></returns>
        PropertyViewControllerBase CreateDialogController();
    }
}
