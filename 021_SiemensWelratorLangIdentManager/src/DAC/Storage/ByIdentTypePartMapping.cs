/*
 * Keeps one storage part per ident type. A dictionary from ident type to part id is read from the
 * loader's XML on construction and on Reload. It grows when a type without a part is requested,
 * loses the entry whose part is deleted, and Flush writes it back as Entry elements with integer
 * IBL and XPID attributes. Every change sets the dirty flag and Flush clears it. The file also
 * holds extension helpers that open XML readers and writers over blobs, streams and byte arrays,
 * and that convert blob bytes to Base64 or hex text and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class ByIdentTypePartMapping : PartMapping
    {
        public const string Name = "bytype";

        /// <summary>
        /// Rebuilt from scratch by LoadXmlPartMapping, so Reload drops any entries added since the
        /// last Flush.
        /// </summary>
        private IDictionary<IdentBusinessLogics, XmlPartId> m_XmlPartMapping;

        public ByIdentTypePartMapping(IPartMappingContext partMappingContext, IPartMappingLoader loader)
            : base(partMappingContext, loader)
        {
            ResetDirty();
            LoadXmlPartMapping();
        }

        public override string MappingName
        {
            get { return Name; }
        }

        public override void Flush(XmlWriter xw)
        {
            WriteIdentToXmlPartMapping(xw);
            ResetDirty();
        }

        public override XmlPartId XmlPartId_ForIdentBusinessLogics(IdentBusinessLogics ibl)
        {
            XmlPartId xmlPartId;
            // Assigns parts lazily: the first request for a type creates its part id and marks the
            // mapping dirty, and later requests for that type return the same id.
            if (!XmlPartMapping.TryGetValue(ibl, out xmlPartId))
            {
                xmlPartId = PartMappingContext.AssignNewXmlPartId();
                XmlPartMapping.Add(ibl, xmlPartId);
                SetDirty();
            }

            return xmlPartId;
        }

        public override bool HasMappingFor(IdentBusinessLogics ibl)
        {
            return XmlPartMapping.ContainsKey(ibl);
        }

        public override void OnIdentPartDeleted(XmlPartId partNumber)
        {
            // Only the first entry pointing at the part is removed.
            foreach (var entry in XmlPartMapping)
            {
                if (entry.Value == partNumber)
                {
                    XmlPartMapping.Remove(entry.Key);
                    SetDirty();
                    // Returning right after Remove is required, because changing a Dictionary
                    // while it is being enumerated makes the next iteration step throw
                    // InvalidOperationException.
                    return;
                }
            }

            // Deleting a part that no entry refers to is treated as an error, not ignored.
            throw new IdentStorageManagerException("failed to remove XmlPart from PartMapping, id=" + partNumber.ToString());
        }

        internal IDictionary<IdentBusinessLogics, XmlPartId> XmlPartMapping
        {
            get { return m_XmlPartMapping; }
        }

        private void LoadXmlPartMapping()
        {
            m_XmlPartMapping = new Dictionary<IdentBusinessLogics, XmlPartId>();

            var partMappingString = this.Loader.Load(this.PartMappingContext);
            if (string.IsNullOrEmpty(partMappingString))
            {
                return;
            }

            var document = new SecureXmlDocument();
            document.LoadXml(partMappingString);
            var nsMgr = new XmlNamespaceManager(document.NameTable);
            nsMgr.AddNamespace("ns", "http://schemas.siemens.com/Simatic/ES/14/IdentManager/ICPayload.xsd");
            // The query matches Entry elements anywhere in the namespaced document, not only under
            // ByTypePartMapping.
            var mapppings = document.SelectNodes("//ns:Entry", nsMgr);
            if (mapppings == null)
            {
                return;
            }

            foreach (XmlElement mapping in mapppings)
            {
                var ibl = Convert.ToInt32(mapping.GetAttribute("IBL"));
                var xmlPartNo = (XmlPartId)Convert.ToInt32(mapping.GetAttribute("XPID"));
                // A repeated IBL value makes Dictionary.Add throw ArgumentException. A missing
                // attribute gives an empty string that Convert.ToInt32 rejects.
                m_XmlPartMapping.Add((IdentBusinessLogics)ibl, xmlPartNo);
            }
        }

        // :TRICKY: ICXml-Element is closed by caller
        private void WriteIdentToXmlPartMapping(XmlWriter xw)
        {
            xw.WriteStartElement("ByTypePartMapping");

            foreach (var entry in m_XmlPartMapping)
            {
                xw.WriteStartElement("Entry");
                // Both values are written as invariant-culture integers so LoadXmlPartMapping can
                // parse them back with Convert.ToInt32.
                xw.WriteAttributeString("IBL", ((int)entry.Key).ToString(System.Globalization.CultureInfo.InvariantCulture));
                xw.WriteAttributeString("XPID", ((int)entry.Value).ToString(System.Globalization.CultureInfo.InvariantCulture));
                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        public override void Reload()
        {
            // Rereads stored state and discards unflushed in-memory entries, without touching the
            // dirty flag.
            LoadXmlPartMapping();
        }
    }

    internal static class CoreBlobExtensions
    {
        internal static XmlReader GetXmlReader(this CoreBlob blob)
        {
            // XmlReader.Create and XmlWriter.Create with default settings leave the underlying
            // stream open when the reader or writer is closed, so the stream stays the caller's to
            // dispose.
            return XmlReader.Create(blob.GetStream());
        }

        internal static XmlWriter GetXmlWriter(this Stream s)
        {
            return XmlWriter.Create(s);
        }

        internal static XmlReader GetXmlReader(this Stream s)
        {
            return XmlReader.Create(s);
        }

        internal static XmlWriter GetXmlWriter(this CoreBlob blob)
        {
            return XmlWriter.Create(blob.GetStream(BlobMode.Write));
        }

        internal static XmlReader GetXmlReader(this byte[] blob)
        {
            return XmlReader.Create(new MemoryStream(blob));
        }

        public static string ToBase64String(this CoreBlob blob)
        {
            // Reads blob.Length bytes after casting to int, which bounds the blob size that can be
            // converted.
            return Convert.ToBase64String(new BinaryReader(blob.GetStream()).ReadBytes((int)blob.Length));
        }

        public static string ToBinHex(this CoreBlob blob)
        {
            // Each byte becomes two upper-case hex digits, so bytes 0x0A and 0xFF give "0AFF".
            return string.Concat(blob.ReadToArray().Select(b => b.ToString("X2")).ToArray());
        }

        public static CoreBlob ToCoreBlobBinHex(this string binHexData)
        {
            // Inverse of ToBinHex: "0AFF" becomes the bytes 0x0A and 0xFF. Lower-case digits are
            // accepted by Convert.ToByte with base 16. An odd length makes the final Substring
            // call throw ArgumentOutOfRangeException.
            var byteArr = new byte[binHexData.Length / 2];
            for (var i = 0; i < binHexData.Length; i += 2)
            {
                var b = Convert.ToByte(binHexData.Substring(i, 2), 16);
                byteArr[i / 2] = b;
            }
            return new CoreBlob(byteArr);
        }
    }
}
