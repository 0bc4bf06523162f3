// Stands in for the host framework's Siemens.Automation.Basics.Goto class StandardLocationNavigator, as the PLC languages name it.
namespace Siemens.Automation.Basics.Goto
{
    public class StandardLocationNavigator
    {
    }
}
