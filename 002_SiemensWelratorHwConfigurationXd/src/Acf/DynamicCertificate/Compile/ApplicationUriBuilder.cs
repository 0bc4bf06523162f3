/*
 * Produces a binary block that carries an application URI for a configuration.
 * GetApplicationUriBlob first asks the configuration object for its base URI by calling a named
 * method. It then either uses that URI as it is or appends a slash and an encoded folder name,
 * depending on the service type. SerializeApplicationURIBlob writes a six-byte header followed by
 * the URI's UTF-8 bytes.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;
using System;
using System.IO;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Compile
{
    /// <summary>
    /// Builds the applicationUri for the pki container used int the HwCfg
    /// </summary>
    internal class ApplicationUriBuilder : IApplicationUriBuilder
    {
        /// <summary>
        /// Supplies both the method factory and the action dispatcher that GetOpcUaApplicationUri
        /// uses to read the base URI.
        /// </summary>
        private readonly IConfigBase m_OpcUaConfigObject;
        private const ushort c_BlockType = 0x0001; // Block type 1
        private const byte c_VersionHigh = 0x00; // Block header version high
        private const byte c_VersionLow = 0x01; // Block header version low

        internal ApplicationUriBuilder(IConfigBase configBase)
        {
            m_OpcUaConfigObject = configBase;
        }

        /// <summary>
        /// Example: a base URI of "urn:x" with service type None gives a blob for "urn:x". Any
        /// other service type gives "urn:x/" followed by the encoded folder name.
        /// </summary>
        byte[] IApplicationUriBuilder.GetApplicationUriBlob(string folderName, DynamicCertificateServiceType serviceType)
        {
            var applicationUri = GetOpcUaApplicationUri();
            if (serviceType == DynamicCertificateServiceType.None)
            {
                return SerializeApplicationURIBlob(applicationUri);
            }

            string encodedConfigName = GeneralUtilities.EncodeToApplicationURI(folderName);
            string applicationURI = applicationUri + "/" + encodedConfigName;
            return SerializeApplicationURIBlob(applicationURI);
        }

        private byte[] SerializeApplicationURIBlob(string applicationUri)
        {
            // block header length + uri length + uri
            using (var blob = new MemoryStream())
            {
                using (var stream = new BinaryWriter(blob, Encoding.UTF8))
                {
                    // The length counts the URI's characters plus the two bytes of the version
                    // fields. For "urn:x" (5 characters) the value is 7, and unchecked keeps any
                    // value above 65535 from throwing.
                    int blockLength = applicationUri.Length + 2; // 2 Byte blocklength

                    // BinaryWriter writes each ushort as two little-endian bytes, so the layout is
                    // type (2 bytes), length (2 bytes), version high (1 byte), version low (1
                    // byte), then the URI bytes.
                    stream.Write(c_BlockType);
                    stream.Write(unchecked((ushort)blockLength));
                    stream.Write(c_VersionHigh);
                    stream.Write(c_VersionLow);
                    byte[] applicationUriBlob = System.Text.Encoding.UTF8.GetBytes(applicationUri);
                    // Write(byte[]) adds no length prefix, so the URI bytes end the block. "urn:x"
                    // yields 6 + 5 = 11 bytes in total.
                    stream.Write(applicationUriBlob);
                }

                return blob.ToArray();
            }
        }

        private string GetOpcUaApplicationUri()
        {
            IMethodData method = m_OpcUaConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "GetOpcUaApplicationUri";
            m_OpcUaConfigObject.BaseActions.CallMethod(method);
            // A null or non-string return value becomes an empty string, so the blob is still
            // built, with only the header and a length of 2.
            return method.ReturnValue as string ?? string.Empty;
        }
    }
}
