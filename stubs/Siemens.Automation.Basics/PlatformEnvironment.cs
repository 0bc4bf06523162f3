// Stands in for the host framework's Siemens.Automation.Basics class PlatformEnvironment, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public class PlatformEnvironment
    {
    }
}
