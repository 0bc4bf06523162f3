// Stand-in for the host framework: whether a grid column is a normal column or the one the rows
namespace Siemens.Automation.UI.Controls.Grid
{
    // are anchored to.
    public enum ColumnKind
    {
        Normal,
        RowAnchor
    }
}
