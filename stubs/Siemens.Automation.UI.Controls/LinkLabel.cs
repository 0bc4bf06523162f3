// Stands in for the host framework's Siemens.Automation.UI.Controls control LinkLabel, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class LinkLabel : System.Windows.Forms.LinkLabel
    {
    }
}
