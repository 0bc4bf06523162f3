// Stands in for the host framework's Siemens.Automation.Basics.Xml.SecureXmlDocument.
namespace Siemens.Automation.Basics.Xml
{
    public class SecureXmlDocument : System.Xml.XmlDocument
    {
        public SecureXmlDocument() { XmlResolver = null; }
    }
}
