// Stands in for the host framework's Siemens.Automation.Basics.Xml class SecureXmlReaderSettings, as the PLC languages name it:
// reader settings that load no DTD and resolve no external entity.
namespace Siemens.Automation.Basics.Xml
{
    public class SecureXmlReaderSettings
    {
        public static System.Xml.XmlReaderSettings CreateXmlReaderSettings()
        {
            return new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
        }
    }
}
