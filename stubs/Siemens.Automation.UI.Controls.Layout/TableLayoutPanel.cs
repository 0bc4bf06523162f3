// Stand-in for the host framework: the framework's table layout panel (a Windows Forms table
// layout panel in the framework's look).
namespace Siemens.Automation.UI.Controls.Layout
{
    public class TableLayoutPanel : System.Windows.Forms.TableLayoutPanel
    {
    }
}
