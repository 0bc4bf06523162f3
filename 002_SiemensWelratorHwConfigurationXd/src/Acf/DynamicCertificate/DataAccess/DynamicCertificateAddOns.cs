using System.IO;
using System.Security.Cryptography;
using System.Text;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess
{
    /// <summary>
    /// Represents dynamic certificate addons
    /// </summary>
    internal class DynamicCertificateAddOns : IDynamicCertificateAddOns
    {
        private System.Collections.Generic.List<IDynamicCertificateFolder> m_DynamicCertificateAddOn;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicCertificateAddOns"/> class.
        /// </summary>
        internal DynamicCertificateAddOns()
        {
            // The list keeps insertion order, and that order decides the fingerprint produced by
            // ParamsIdent.
            m_DynamicCertificateAddOn = new System.Collections.Generic.List<IDynamicCertificateFolder>();
        }

        /// <summary>
        /// gets the count of dynamic certificate add ons
        /// </summary>
        int IDynamicCertificateAddOns.Count
        {
            get
            {
                return m_DynamicCertificateAddOn.Count;
            }
        }

        /// <summary>
        /// gets the dynamic certificate add one
        /// </summary>
        System.Collections.Generic.IEnumerable<IDynamicCertificateFolder> IDynamicCertificateAddOns.DynamicCertificateAddOn
        {
            get
            {
                return m_DynamicCertificateAddOn;
            }
        }

        /// <summary>
        /// gets the configuration ident used to calculate certificate hashed value
        /// </summary>
        byte[] IDynamicCertificateAddOns.ParamsIdent
        {
            get
            {
                // The fingerprint is recomputed on every read and never cached, so it always
                // reflects the current list.
                return CalculateParamsIdent();
            }
        }

        /// <summary>
        /// Adds a new dynamic certificate to the existing list
        /// </summary>
        /// <param name="dynamicCertificateData">dynamic certificate data </param>
        /// <returns>success or failure</returns>
        bool IDynamicCertificateAddOns.AddNewAddonData(IDynamicCertificateFolder dynamicCertificateData)
        {
            // FolderGuid is the identity key: at most one entry per Guid can be in the list.
            IDynamicCertificateFolder dynamicCertificateExData = m_DynamicCertificateAddOn.Find(x => x.FolderGuid == dynamicCertificateData.FolderGuid);

            // Check for duplicate instances.
            if (dynamicCertificateExData != null)
            {
                return false;
            }

            this.m_DynamicCertificateAddOn.Add(dynamicCertificateData);
            return true;
        }

        /// <summary>
        /// Removes the dynamic certificate from the certificate add on list using the guid
        /// </summary>
        /// <param name="dynamicCertificateData">dynamic certificate data</param>
        /// <returns>success or failure</returns>
        bool IDynamicCertificateAddOns.RemoveAddOnData(IDynamicCertificateFolder dynamicCertificateData)
        {
            IDynamicCertificateFolder dynamicCertificateExData = m_DynamicCertificateAddOn.Find(x => x.FolderGuid == dynamicCertificateData.FolderGuid);

            if (dynamicCertificateExData == null)
            {
                return false;
            }

            // The entry already in the list is removed, not the argument, because the two may be
            // different instances sharing a Guid.
            this.m_DynamicCertificateAddOn.Remove(dynamicCertificateExData);
            return true;
        }

        /// <summary>
        /// Updates the dynamic certificate from the certificate add on list using the guid
        /// </summary>
        /// <param name="dynamicCertificateData">dynamic certificate data</param>
        /// <returns>success or failure</returns>
        bool IDynamicCertificateAddOns.UpdateAddOnData(IDynamicCertificateFolder dynamicCertificateData)
        {
            IDynamicCertificateFolder dynamicCertificateExData = m_DynamicCertificateAddOn.Find(x => x.FolderGuid == dynamicCertificateData.FolderGuid);

            if (dynamicCertificateExData != null)
            {
                // Only the name and Id are copied over; service type, key size, flags and the
                // other fields keep their existing values.
                dynamicCertificateExData.CertificateFolderName = dynamicCertificateData.CertificateFolderName;
                dynamicCertificateExData.Id = dynamicCertificateData.Id;
                return true;
            }

            return false;
        }

        /// <summary>
        /// calculates the hash code of the certificate
        /// </summary>
        /// <returns>certificate hash code</returns>
        private byte[] CalculateParamsIdent()
        {
            byte[] dataBytes;
            byte[] hashValue = null;
            using (SHA1 sha1 = SHA1.Create())
            {
                this.CalculateHashofDynamicContainer(sha1);
                // Finishing with an empty final block closes the hash over everything fed in. With
                // an empty list the result is the SHA-1 of zero bytes.
                sha1.TransformFinalBlock(System.Array.Empty<byte>(), 0, 0);
                hashValue = sha1.Hash;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(stream, Encoding.ASCII))
                {
                    // Hash is set once TransformFinalBlock has run, so it holds the 20-byte SHA-1
                    // result that is written out unchanged.
                    if (hashValue != null)
                    {
                        bw.Write(hashValue);
                    }

                    // Closing the writer flushes it before ToArray. MemoryStream.ToArray still
                    // works after the stream is closed.
                    bw.Close();

                    dataBytes = stream.ToArray();
                }
            }

            return dataBytes;
        }

        /// <summary>
        /// calculates the hash code for the entire container
        /// </summary>
        /// <param name="sha1">certificate data</param>
        private void CalculateHashofDynamicContainer(SHA1 sha1)
        {
            foreach (IDynamicCertificateFolder dynamicCertificateData in m_DynamicCertificateAddOn)
            {
                dynamicCertificateData.CalculateHashData(sha1);
            }
        }
    }
}
