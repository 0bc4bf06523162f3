/*
 * Holds one certificate folder entry: an Id, a folder name, a GUID and several typed settings, all
 * reached only through the explicit IDynamicCertificateFolder interface. DynamicCertificateAddOns
 * finds entries by FolderGuid to reject duplicates and to update or remove them, and passes its
 * shared SHA1 instance to each entry's CalculateHashData. Only the Id and the folder name reach
 * that hash, so changing the other settings leaves the computed ident unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess
{
    /// <summary>
    /// represents dynamic certificate information
    /// </summary>
    internal class DynamicCertificateFolder : IDynamicCertificateFolder
    {
        private uint m_Id;
        private string m_CertFolder;
        private Guid m_Guid;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicCertificateFolder"/> class.
        /// </summary>
        /// <param name="ID">folder Id</param>
        /// <param name="certFolder">folder name</param>
        internal DynamicCertificateFolder(uint ID, string certFolder)
        {
            m_Id = ID;
            m_CertFolder = certFolder;
            // Every new entry gets a fresh GUID. DynamicClientsSerializer later overwrites it with
            // the stored one through FolderGuid.
            m_Guid = Guid.NewGuid();
        }

        uint IDynamicCertificateFolder.Id
        {
            get
            {
                return m_Id;
            }

            set
            {
                m_Id = value;
            }
        }

        string IDynamicCertificateFolder.CertificateFolderName
        {
            get
            {
                return m_CertFolder;
            }

            set
            {
                m_CertFolder = value;
            }
        }

        As_CertificateType IDynamicCertificateFolder.CertificateTypeSupported { get; set; }

        /// <summary>
        /// Gets or sets the dynamic certificate service type
        /// </summary>
        DynamicCertificateServiceType IDynamicCertificateFolder.ServiceType { get; set; }

        Guid IDynamicCertificateFolder.FolderGuid
        {
            get
            {
                return m_Guid;
            }

            set
            {
                m_Guid = value;
            }
        }

        int IDynamicCertificateFolder.DefaultKeySize { get; set; }

        As_CertificateType IDynamicCertificateFolder.DefaultCertificateType { get; set; }

        int IDynamicCertificateFolder.PkiPathID { get; set; }

        uint IDynamicCertificateFolder.ConfigFlags { get; set; }

        /// <summary>
        /// calculates the hash code for the each container
        /// </summary>
        /// <param name="sha1">certificate data</param>
        void IDynamicCertificateFolder.CalculateHashData(SHA1 sha1)
        {
            byte[] hashData = null;

            // BitConverter uses the machine byte order, so on a little-endian machine an Id of 5
            // contributes the bytes 05 00 00 00.
            hashData = BitConverter.GetBytes(((IDynamicCertificateFolder)this).Id);
            // With a null output buffer, TransformBlock only feeds the shared hash. The caller
            // finishes it with TransformFinalBlock after all entries, so the order of entries in
            // the list changes the result.
            sha1.TransformBlock(hashData, 0, hashData.Length, null, 0);
            // ASCII encoding turns each non-ASCII character into '?', so names that differ only in
            // such characters add the same bytes to the hash.
            hashData = Encoding.ASCII.GetBytes(((IDynamicCertificateFolder)this).CertificateFolderName);
            sha1.TransformBlock(hashData, 0, hashData.Length, null, 0);
        }
    }
}
