// Stands in for the host framework's Siemens.Automation.UI.Controls.Drawing class ControlPaint, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.Drawing
{
    public class ControlPaint
    {
    }
}
