// Stands in for the host framework's Siemens.Automation.Basics.Xml class SecureXmlReaderSettings, as the PLC languages name it.
namespace Siemens.Automation.Basics.Xml
{
    public class SecureXmlReaderSettings
    {
    }
}
