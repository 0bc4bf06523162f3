// Stands in for the host framework's Siemens.Automation.UI.Theming class Theme, as the PLC languages name it.
namespace Siemens.Automation.UI.Theming
{
    public class Theme
    {
    }
}
