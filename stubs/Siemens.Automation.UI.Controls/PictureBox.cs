// Stands in for the host framework's Siemens.Automation.UI.Controls.PictureBox.
namespace Siemens.Automation.UI.Controls
{
    public class PictureBox : System.Windows.Forms.PictureBox
    {
    }
}
