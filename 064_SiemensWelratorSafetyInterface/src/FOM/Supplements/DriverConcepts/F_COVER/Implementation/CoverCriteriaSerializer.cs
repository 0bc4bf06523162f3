/*
 * Converts cover criteria to and from an XML blob with an XmlSerializer built for
 * CoverCriteriaForCodeBlock. On save, the serializer output is rebuilt without namespaces or
 * container attributes and then wrapped in a CoreXmlBlob. On load, the blob's XML text is fed back
 * to the same serializer.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ObjectFrame;

    internal class CoverCriteriaSerializer : ICoverCriteriaSerializer
    {
        private readonly XmlSerializer m_Serializer;

        public CoverCriteriaSerializer()
        {
            m_Serializer = new XmlSerializer(typeof(CoverCriteriaForCodeBlock));
        }

        public CoreXmlBlob Serialize(ICoverCriteria coverCriteria)
        {
            using (var stringWriter = new StringWriter())
            {
                // The runtime object must be a CoverCriteriaForCodeBlock, since XmlSerializer
                // rejects other types with InvalidOperationException.
                m_Serializer.Serialize(stringWriter, coverCriteria);

                return new CoreXmlBlob(CleanSerializationContent(stringWriter.ToString()));
            }
        }

        public ICoverCriteria Deserialize(CoreXmlBlob serializedCriteria)
        {
            if (serializedCriteria == null)
            {
                throw new ArgumentNullException("serializedCriteria");
            }
            
            using (var stringReader = new StringReader(serializedCriteria.LoadAsXmlDocument().OuterXml))
            {
                return (ICoverCriteria)m_Serializer.Deserialize(stringReader);
            }
        }

        public static String CleanSerializationContent(String coverXml)
        {
            return UseLocalElementName(XElement.Parse(coverXml)).ToString();
        }

        /// <summary>
        /// Rebuilds the tree with local names only. Leaf elements keep their attributes and text,
        /// while elements with children lose their attributes, which drops the xmlns declarations
        /// XmlSerializer puts on the root. For example, a root with xsi and xsd declarations and
        /// one AdditionalValue child holding 0 comes out as the same two elements with no
        /// attributes.
        /// </summary>
        private static XElement UseLocalElementName(XElement xmlDocument)
        {
            if (!xmlDocument.HasElements)
            {
                XElement cleanedUpElement = new XElement(xmlDocument.Name.LocalName) { Value = xmlDocument.Value };

                xmlDocument.Attributes().ForEach(t => cleanedUpElement.Add(t));

                return cleanedUpElement;
            }

            return new XElement(xmlDocument.Name.LocalName, xmlDocument.Elements().Select(x => UseLocalElementName(x)));
        }
    }
}
