// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid.NameWithIconCellPainter, paints a cell's
// value, a name, as text with the row's icon at its left side.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class NameWithIconCellPainter : StringCellPainter
    {
        public NameWithIconCellPainter()
        {
            ShowLeftArea = true;
        }
    }
}
