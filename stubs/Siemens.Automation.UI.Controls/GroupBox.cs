// Stands in for the host framework's Siemens.Automation.UI.Controls control GroupBox, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class GroupBox : System.Windows.Forms.GroupBox
    {
        public GroupBoxStyles GroupBoxStyle { get; set; }
    }
}
