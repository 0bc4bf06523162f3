// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface IGridTreeListView, as the PLC languages name it:
// a grid body that shows its rows as a tree.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGridTreeListView
    {
        /// <summary>The column that shows the rows' hierarchy (indent, expand and collapse).</summary>
        void SetDisplayHierarchy(string columnIdentifier);

        /// <summary>Shows every row with its children expanded.</summary>
        void ExpandAllRows();

        /// <summary>Shows every row with its children collapsed.</summary>
        void CollapseAllRows();
    }
}
