// Stands in for the host framework's Siemens.Automation.UI.Controls class GraphicsContainer, as the PLC languages name it:
// a control that shows an image (e.g. a navigation button).
namespace Siemens.Automation.UI.Controls
{
    public class GraphicsContainer : System.Windows.Forms.PictureBox
    {
    }
}
