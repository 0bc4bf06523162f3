// Stands in for the host framework's Siemens.Automation.UI.Controls.ScrollBarSupport class ControlAccessibleObjectWithSystemScrollBars, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.ScrollBarSupport
{
    public class ControlAccessibleObjectWithSystemScrollBars
    {
    }
}
