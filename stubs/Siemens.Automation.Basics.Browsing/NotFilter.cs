// Stands in for the host framework's Siemens.Automation.Basics.Browsing class NotFilter, as the PLC languages name it.
namespace Siemens.Automation.Basics.Browsing
{
    public class NotFilter
    {
    }
}
