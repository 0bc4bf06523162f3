// Stands in for the host framework's Siemens.Automation.UI.Controls.NCPaintSupport class BorderWidth, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.NCPaintSupport
{
    public class BorderWidth
    {
    }
}
