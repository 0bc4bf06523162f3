// Stands in for the host framework's Siemens.Automation.UI.Controls class Palette, as the PLC languages name it: a
// control that the block editor's details palettes derive from and that dialogs place their controls in.
namespace Siemens.Automation.UI.Controls
{
    public class Palette : System.Windows.Forms.UserControl
    {
    }
}
