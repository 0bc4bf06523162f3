// Stands in for the host framework's Siemens.Automation.UI.Controls class Palette, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Palette
    {
    }
}
