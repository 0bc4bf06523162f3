/*
 * Builds a map from uint keys to certificate usages for the given browsables, configuration object
 * and certificate category, where each key can carry several usages.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper
{
    internal interface ICertificateServiceUsageMap
    {
        Dictionary<uint, IEnumerable<CertificateUsage>> GetCertificateUsage(IList<IBrowsable> browsables,
            IConfigObject configObject, CertificateCategory certificateCategory);
    }
}
