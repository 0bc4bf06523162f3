// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridDragDrop: how a grid drags and
// drops rows and cells.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridDragDrop
    {
        /// <summary>Whether the user may drag out of the grid.</summary>
        public bool AllowDrag { get; set; } = true;
    }
}
