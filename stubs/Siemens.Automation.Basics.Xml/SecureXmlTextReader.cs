// Stands in for the host framework's Siemens.Automation.Basics.Xml.SecureXmlTextReader.
namespace Siemens.Automation.Basics.Xml
{
    public class SecureXmlTextReader
    {
    }
}
