// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Grid: the grid control; its
// body part holds the rows, the selection and the reference cell.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Grid : System.Windows.Forms.Control
    {
        public IGrid Body { get; set; }
    }
}
