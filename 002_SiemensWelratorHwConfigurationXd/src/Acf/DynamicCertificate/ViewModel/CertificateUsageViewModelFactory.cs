/*
 * Creates a certificate usage view model for a core object from a new command handler for that
 * object and a new adapter factory, so properties are fetched on each call.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Command;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    class CertificateUsageViewModelFactory: ICertificateUsageViewModelFactory
    {
        ICertificateUsageViewModel ICertificateUsageViewModelFactory.CreateDynamicCertificateViewModel(ICoreObject coreObject)
        {
            return new CertificateUsageViewModel(new CertificateUsageCommandHandler(coreObject), new CertificateUsagePropertyAdapterFactory());
        }
    }
}
