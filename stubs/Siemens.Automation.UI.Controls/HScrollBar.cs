// Stands in for the host framework's Siemens.Automation.UI.Controls.HScrollBar: the horizontal scroll bar of
// its controls (a grid's body).
namespace Siemens.Automation.UI.Controls
{
    public class HScrollBar : System.Windows.Forms.HScrollBar
    {
    }
}
