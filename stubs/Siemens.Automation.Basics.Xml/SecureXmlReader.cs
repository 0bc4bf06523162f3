// Stands in for the host framework's Siemens.Automation.Basics.Xml.SecureXmlReader: XML readers that process no DTD and
// resolve no external entities, over a file (path or URL), a stream or a text reader.
using System.IO;
using System.Xml;

namespace Siemens.Automation.Basics.Xml
{
    public static class SecureXmlReader
    {
        public static XmlReader Create(string url) => XmlReader.Create(url, Secure(null));

        public static XmlReader Create(Stream stream) => XmlReader.Create(stream, Secure(null));

        public static XmlReader Create(TextReader reader) => XmlReader.Create(reader, Secure(null));

        public static XmlReader Create(TextReader reader, XmlReaderSettings settings) => XmlReader.Create(reader, Secure(settings));

        static XmlReaderSettings Secure(XmlReaderSettings settings)
        {
            settings = settings?.Clone() ?? new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }
    }
}
