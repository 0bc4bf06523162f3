// Stand-in for the host framework: the framework's table layout panel (a Windows Forms table
namespace Siemens.Automation.UI.Controls.Layout
{
    // layout panel in the framework's look).
    public class TableLayoutPanel : System.Windows.Forms.TableLayoutPanel
    {
    }
}
