// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ICellContextData: what an editor gets to know of the
// cell it edits (where it is, how it looks, its value).
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    public interface ICellContextData : IContext
    {
        Rectangle UsableRectangle { get; }
        Font Font { get; }
        Color BackColor { get; }
        Color ForeColor { get; }
        object CurrentValue { get; }
    }
}
