/*
 * Describes one dynamic certificate folder as a set of settable settings plus one hashing step
 * over them.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;
using System.Security.Cryptography;
using System.Text;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage
{
    internal interface IDynamicCertificateFolder
    {
        uint Id { get; set; }

        string CertificateFolderName { get; set; }

        As_CertificateType CertificateTypeSupported { get; set; }

        DynamicCertificateServiceType ServiceType { get; set; }

        Guid FolderGuid { get; set; }

        int DefaultKeySize { get; set; }

        As_CertificateType DefaultCertificateType { get; set; }

        int PkiPathID { get; set; }

        uint ConfigFlags { get; set; }

        /// <summary>
        /// Returns nothing: the result stays in the state of the caller's SHA1 instance, so the
        /// caller decides when to finish the hash.
        /// </summary>
        void CalculateHashData(SHA1 sha1);
    }
}
