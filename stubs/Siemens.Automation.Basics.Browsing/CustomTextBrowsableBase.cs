// Stands in for the host framework's Siemens.Automation.Basics.Browsing class CustomTextBrowsableBase, as the PLC languages name it.
namespace Siemens.Automation.Basics.Browsing
{
    public class CustomTextBrowsableBase
    {
    }
}
