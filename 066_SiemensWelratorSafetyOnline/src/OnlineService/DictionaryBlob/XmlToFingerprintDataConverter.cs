/*
 * Reads fingerprint values and the block type back from XML of the shape that
 * FFingerprintToXmlConverter writes. Each getter searches the entries under the
 * FailsafeFingerprints child for a matching Id and parses that entry's Data attribute. IsFBlock
 * and IsFudt read the Type attribute of the Header child instead. Nothing is cached, so every call
 * walks the XML again, and a missing required part throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    internal class XmlToFingerprintDataConverter : IXmlToFingerprintDataConverter
    {
        /// <summary>
        /// Ids listed here yield an empty string instead of an exception when absent.
        /// </summary>
        private static readonly IEnumerable<string> s_OptionalXmlProperties = new List<string>
        {
            "FolderSignatures"
        };

        private readonly XElement m_XmlElement;
        private const string HeaderElementName = "Header";
        private const string TypeAttributName = "Type";

        public XmlToFingerprintDataConverter(XElement xmlElement)
        {
            m_XmlElement = xmlElement;
        }
        public bool GetFCompliantFromXml()
        {
            return Boolean.Parse(GetFingerprintFromXml("FCompliant"));
        }

        public uint GetBlockCrcFromXml()
        {
            return UInt32.Parse(GetFingerprintFromXml("Crc"));
        }

        public int GetFunctionalSignatureFromXml()
        {
            return Int32.Parse(GetFingerprintFromXml("FunctionalSignature"));
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first failure, leaving the later outs at None, while
        /// Enum.TryParse sets a failing out to its default value. A numeric Data such as "7" also
        /// parses even when no member has that value. A missing entry throws ArgumentException
        /// rather than returning false.
        /// </summary>
        public bool IsBlockIdentifiable(out BlockMainRole role, out BlockOrigin origin, out BlockGroup group, out BlockName name)
        {
            role = BlockMainRole.None;
            origin = BlockOrigin.None;
            group = BlockGroup.None;
            name = BlockName.None;

            return TryGetFingerprint("BlockMainRole", out role)
                && TryGetFingerprint("BlockOrigin", out origin)
                && TryGetFingerprint("BlockGroup", out group)
                && TryGetFingerprint("BlockName", out name);
        }
        private bool TryGetFingerprint<T>(string id, out T value) where T : struct
        {
            return Enum.TryParse(GetFingerprintFromXml(id), out value);
        }

        /// <summary>
        /// Boolean.Parse accepts "true" or "false" in any letter case and throws FormatException
        /// for anything else.
        /// </summary>
        public bool BlockHasFailsafeIntent
        {
            get
            {
                return Boolean.Parse(GetFingerprintFromXml("BlockFailsafeIntent"));
            }
        }

        /// <summary>
        /// Returns the stored folder tree JSON, or an empty string when the entry is missing,
        /// because FolderSignatures is optional.
        /// </summary>
        public string GetGroupSignatureFromXml()
        {
            return GetFingerprintFromXml("FolderSignatures");
        }

        /// <summary>
        /// Db, ExtDb, Fb and Ob count as fail-safe blocks and Udt is covered by IsFudt. Any other
        /// class makes both properties false.
        /// </summary>
        public bool IsFBlock
        {
            get
            {
                BlockClass blockType = GetBlockType();
                return blockType == BlockClass.Db || blockType == BlockClass.ExtDb || blockType == BlockClass.Fb || blockType == BlockClass.Ob;
            }
        }

        public bool IsFudt
        {
            get
            {
                return GetBlockType() == BlockClass.Udt;
            }
        }

        private BlockClass GetBlockType()
        {
            XElement header = m_XmlElement.Element(HeaderElementName);

            if (header != null)
            {
                XAttribute attribute = header.Attribute(TypeAttributName);

                if (attribute != null)
                {

                    // Enum.Parse throws ArgumentException for a Type value that names no
                    // BlockClass member.
                    return (BlockClass)Enum.Parse(typeof(BlockClass), attribute.Value);
                }
            }

            throw new ArgumentException("Element Header not available.");
        }

        private string GetFingerprintFromXml(string attributeName)
        {
            // The first entry whose Id matches wins. Every child visited must carry an Id
            // attribute, and the matching child a Data attribute, or a NullReferenceException
            // results.
            foreach (var xElement in GetFingerprintsElementName().Elements())
            {
                if (xElement.Attribute("Id").Value == attributeName)
                {
                    return xElement.Attribute("Data").Value;
                }
            }

            if (s_OptionalXmlProperties.Any(t => t.Equals(attributeName)))
            {
                return string.Empty;
            }

            throw new ArgumentException("Attribute " + attributeName + " not available.");
        }

        private XElement GetFingerprintsElementName()
        {
            XElement xElement = m_XmlElement.Element("FailsafeFingerprints");

            if (xElement != null)
            {
                return xElement;
            }

            throw new ArgumentException("Element FailsafeFingerprints not available.");
        }
    }
}
