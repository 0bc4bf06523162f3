/*
 * Converts a set of certificate folders to and from a binary CoreBlob. Serialize writes an Int32
 * count and then one fixed-order record per folder. Deserialize reads the records back in exactly
 * that order, rebuilds each folder and adds it to a new DynamicCertificateAddOns. Any change to
 * the field order or field types on one side must be matched on the other, or stored blobs will be
 * misread.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess
{
    /// <summary>
    /// Handles dynamic certificate data persistence and retrieval
    /// </summary>
    internal class DynamicClientsSerializer : IDynamicClientsSerializer
    {
        /// <summary>
        /// Deserializes the dynamic certificate data
        /// </summary>
        /// <param name="blob">data object</param>
        /// <returns>certificate data object</returns>
        IDynamicCertificateAddOns IDynamicClientsSerializer.Deserialize(CoreBlob blob)
        {
            // A null or empty blob yields null rather than an empty collection, so callers must
            // test for null.
            if (blob == null || blob.Length == 0)
            {
                return null;
            }

            IDynamicCertificateAddOns addOns = new DynamicCertificateAddOns();
            using (Stream stream = blob.GetStream(BlobMode.Simple, FileAccess.Read))
            {
                using (BinaryReader binaryReader = new BinaryReader(stream, Encoding.UTF8))
                {
                    // If the stream ends before the count or any record is complete, BinaryReader
                    // throws EndOfStreamException.
                    int count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        int nServiceType = binaryReader.ReadInt32();
                        uint cert_ID = binaryReader.ReadUInt32();
                        // The string is length-prefixed UTF-8, as written by
                        // BinaryWriter.Write(string) in Serialize.
                        string folder = binaryReader.ReadString();
                        As_CertificateType certType = (As_CertificateType)binaryReader.ReadInt32();
                        // These 16 bytes round-trip Guid.ToByteArray from Serialize. If fewer
                        // bytes remain, ReadBytes returns a shorter array and the Guid constructor
                        // throws.
                        byte[] guid = binaryReader.ReadBytes(16);
                        int nkeySize = binaryReader.ReadInt32();
                        As_CertificateType defCertType = (As_CertificateType)binaryReader.ReadInt32();
                        int nPkiId = binaryReader.ReadInt32();
                        uint nFlags = binaryReader.ReadUInt32();

                        // The constructor assigns a new GUID, which the FolderGuid assignment
                        // below replaces with the stored one.
                        IDynamicCertificateFolder dynamicCertificateData = new DynamicCertificateFolder(cert_ID, folder);
                        dynamicCertificateData.ServiceType = (DynamicCertificateServiceType)nServiceType;
                        dynamicCertificateData.CertificateTypeSupported = certType;
                        dynamicCertificateData.FolderGuid = new Guid(guid);
                        dynamicCertificateData.DefaultKeySize = nkeySize;
                        dynamicCertificateData.DefaultCertificateType = defCertType;
                        dynamicCertificateData.PkiPathID = nPkiId;
                        dynamicCertificateData.ConfigFlags = nFlags;

                        // AddNewAddonData returns false for a GUID that is already present, and
                        // that result is ignored. The first record with a given GUID is kept and
                        // later records with the same GUID are dropped.
                        addOns.AddNewAddonData(dynamicCertificateData);
                    }
                }
            }

            return addOns;
        }

        /// <summary>
        /// Serializes the dynamic certificate data
        /// </summary>
        /// <param name="certificateAddOns">certificate data</param>
        /// <returns>serialized data as a binary format</returns>
        CoreBlob IDynamicClientsSerializer.Serialize(IDynamicCertificateAddOns certificateAddOns)
        {
            CoreBlob blob = new CoreBlob();
            using (Stream stream = blob.GetStream(BlobMode.Simple, FileAccess.Write))
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.UTF8))
                {
                    // Count() enumerates the sequence once; the loop below must then write exactly
                    // that many records for Deserialize to stay in step.
                    binaryWriter.Write(certificateAddOns.DynamicCertificateAddOn.Count());
                    foreach (IDynamicCertificateFolder dynamicCertificateData in certificateAddOns.DynamicCertificateAddOn)
                    {
                        // Record layout: service type, Id, name, supported type, 16-byte GUID, key
                        // size, default type, PKI path id, flags. Enums are written as Int32, and
                        // the Id and flags as UInt32.
                        binaryWriter.Write((int)dynamicCertificateData.ServiceType);
                        binaryWriter.Write(dynamicCertificateData.Id);
                        binaryWriter.Write(dynamicCertificateData.CertificateFolderName);
                        binaryWriter.Write((int)dynamicCertificateData.CertificateTypeSupported);
                        binaryWriter.Write(dynamicCertificateData.FolderGuid.ToByteArray());
                        binaryWriter.Write(dynamicCertificateData.DefaultKeySize);
                        binaryWriter.Write((int)dynamicCertificateData.DefaultCertificateType);
                        binaryWriter.Write(dynamicCertificateData.PkiPathID);
                        binaryWriter.Write(dynamicCertificateData.ConfigFlags);
                    }
                }
            }

            return blob;
        }
    }
}
