// Stands in for the host framework's Siemens.Automation.Basics class Icons, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public class Icons
    {
    }
}
