// Stands in for the host framework's Siemens.Automation.Basics.Xml.SecureXmlTextReader.
namespace Siemens.Automation.Basics.Xml
{
    public static class SecureXmlTextReader
    {
        /// <summary>A text reader that resolves no DTDs or external entities.</summary>
        public static System.Xml.XmlTextReader Create(System.IO.TextReader reader) => new System.Xml.XmlTextReader(reader) { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };

        public static System.Xml.XmlTextReader Create(System.IO.TextReader reader, System.Xml.XmlNameTable nameTable) => new System.Xml.XmlTextReader(reader, nameTable) { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };

        /// <summary>A reader of the XML file of that path (or URL), as the others without DTDs or resolved entities.</summary>
        public static System.Xml.XmlTextReader Create(string url) => new System.Xml.XmlTextReader(url) { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };

        public static System.Xml.XmlTextReader Create(System.IO.Stream stream) => new System.Xml.XmlTextReader(stream) { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };

        /// <summary>A reader of the XML text (a document or a fragment) that resolves no DTDs or external entities.</summary>
        public static System.Xml.XmlTextReader Create(string xml, System.Xml.XmlNodeType nodeType, System.Xml.XmlParserContext context) => new System.Xml.XmlTextReader(xml, nodeType, context) { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
    }
}
