// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ComboBoxCellPainter: paints a
// cell's value as the text of a drop-down.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ComboBoxCellPainter : StringCellPainter
    {
    }
}
