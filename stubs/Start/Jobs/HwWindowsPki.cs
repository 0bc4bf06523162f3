// The certificate authentication page of hw-window (002's CertificateAuthentification): the CPU authenticates with a
// certificate of its own that part 001's certificate manager makes and the project's PKI container cache keeps; the page
// lists the certificates the CPU's "AuthenticationCertificatesIds" names, as the cache (HwPkiContainerCache, an ACF of the
// CPU common submodule) answers the page's item list.
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using static Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods;

namespace Start.Jobs
{
    static partial class HwWindows
    {
        static HwWindows()
        {
            s_Windows["certificate-authentication"] = CertificateAuthentication;
            s_Attributes["certificate-authentication"] = new Dictionary<string, object> { ["AuthenticationCertificatesIds"] = string.Empty };
        }

        /// <summary>The page, its CPU authenticating with a new certificate of the CPU kept in the project's store.</summary>
        static Control CertificateAuthentication()
        {
            HwConfigurationPN.Facade(out ICoreContext context).RegisterAcfs("CpuCommon", HwPkiContainerCache.AcfName);
            uint id = HwPkiContainerCache.Add(HwPkiContainerCache.NewSelfSigned("PLC_1"), CertificateKeyType.MachineCertificate, CertificateUsage.Application);
            s_Attributes["certificate-authentication"]["AuthenticationCertificatesIds"] = id.ToString(CultureInfo.InvariantCulture);
            return ByFactory("OpcUaServerCertificate.OpcUaServerCertificateFactory", "CertificateAuthentification");
        }
    }
}
