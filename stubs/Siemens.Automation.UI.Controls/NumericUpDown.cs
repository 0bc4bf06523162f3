// Stands in for the host framework's Siemens.Automation.UI.Controls control NumericUpDown, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class NumericUpDown : System.Windows.Forms.NumericUpDown
    {
    }
}
