// Stands in for the host framework's Siemens.Automation.Basics.Xml class SecureXmlReaderSettings, as the PLC languages name it:
// reader settings that resolve no external entities and process no document type definition.
using System.Xml;

namespace Siemens.Automation.Basics.Xml
{
    public class SecureXmlReaderSettings
    {
        public static XmlReaderSettings CreateXmlReaderSettings()
            => new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
    }
}
