using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel 
{
    /// <summary>
    /// Builds the dynamic certificate view model for one core object.
    /// </summary>
    interface ICertificateUsageViewModelFactory
    {
        /// <summary>
        /// Creates and returns DynamicCertificate Usage ViewModel
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        ICertificateUsageViewModel CreateDynamicCertificateViewModel(ICoreObject coreObject);
    }
}
