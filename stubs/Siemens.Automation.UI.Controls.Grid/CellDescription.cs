// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellDescription.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellDescription
    {
        public CellContent Content { get; set; }
        public CellRestrictions CellRestriction { get; set; }
    }
}
