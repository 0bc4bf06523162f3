/*
 * Declares OMS certificate commands: fetching the certificate collection, and adding a certificate
 * for a usage, which returns a uint. It also declares reading selected properties into a
 * container, and linking a certificate to a module given its usage, category, and old and new ids.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Commands
{
    internal interface IOmsCertificatesCommandHandler
    {
        IBrowsableCollection CallGetOmsCertificatesCommand();
        uint CallAddNewOmsCertificateCommand(IWorkingContext workingContext, string certificateUsage);
        IPropertyContainer CallCommandGetProperties(System.Collections.Generic.IEnumerable<string> selectedProperties);
        bool LinkCertificateToModule(IPropertyAdapter propertyAdapter, CertificateUsage certificateUsage, CertificateCategory certificateCategory, int oldCertificateId, int newCertificateId);
    }
}
