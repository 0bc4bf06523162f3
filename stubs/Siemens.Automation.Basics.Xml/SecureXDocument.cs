// Stands in for the host framework's Siemens.Automation.Basics.Xml.SecureXDocument.
namespace Siemens.Automation.Basics.Xml
{
    public static class SecureXDocument
    {
        /// <summary>Loads a document without resolving DTDs or external entities.</summary>
        public static System.Xml.Linq.XDocument Load(System.IO.TextReader reader) => System.Xml.Linq.XDocument.Load(System.Xml.XmlReader.Create(reader, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }));
        public static System.Xml.Linq.XDocument Load(string filePath) => System.Xml.Linq.XDocument.Load(System.Xml.XmlReader.Create(filePath, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }));
        public static System.Xml.Linq.XDocument Load(System.IO.Stream stream) => System.Xml.Linq.XDocument.Load(System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }));
        public static System.Xml.Linq.XDocument Load(System.Xml.XmlReader reader) => System.Xml.Linq.XDocument.Load(reader);
    }
}
