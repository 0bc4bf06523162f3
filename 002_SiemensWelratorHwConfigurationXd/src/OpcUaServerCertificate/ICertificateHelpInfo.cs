/*
 * Read-only help content for certificate pages: a help ID, the descriptions and global-security
 * labels for trusted clients and for the server certificate, and an image.
 */
using System.Drawing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    internal interface ICertificateHelpInfo
    {
        HelpId HelpId { get; }

        string TrustedClientDescription { get; }

        string ServerCertificateDescription { get; }

        Image Image { get; }

        string TrustedClientGlobalSecurityLabel { get; }

        string ServerCertificateGlobalSecurityLabel { get; }
    }
}
