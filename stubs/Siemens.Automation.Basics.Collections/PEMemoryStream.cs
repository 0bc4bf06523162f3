// Stands in for the host framework's Siemens.Automation.Basics.Collections class PEMemoryStream, as the PLC languages name it.
namespace Siemens.Automation.Basics.Collections
{
    public class PEMemoryStream
    {
    }
}
