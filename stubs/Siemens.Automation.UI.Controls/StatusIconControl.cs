// Stands in for the host framework's Siemens.Automation.UI.Controls class StatusIconControl, as the S7-1500 trace names
// it: a control that shows a status icon (its image) and can be clicked.
namespace Siemens.Automation.UI.Controls
{
    public class StatusIconControl : System.Windows.Forms.PictureBox
    {
    }
}
