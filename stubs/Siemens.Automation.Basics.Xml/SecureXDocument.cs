// Stands in for the host framework's Siemens.Automation.Basics.Xml.SecureXDocument.
namespace Siemens.Automation.Basics.Xml
{
    public class SecureXDocument
    {
    }
}
