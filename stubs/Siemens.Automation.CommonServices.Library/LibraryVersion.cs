// Stands in for the host framework's Siemens.Automation.CommonServices.Library class LibraryVersion, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library
{
    public class LibraryVersion
    {
    }
}
