// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface IViewData, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IViewData
    {
        /// <summary>The place of the row in the rows' order; -1 if it is none of them.</summary>
        int IndexFromRow(object rowIdent);

        int GetRowCount();

        /// <summary>The row at the place given; null outside the rows.</summary>
        object RowFromIndex(int index);

        /// <summary>The row the row lies under in the tree; null for a row at the top.</summary>
        object GetParent(object rowIdent);

        bool HasChildRow(object rowIdent);

        bool IsRowExpanded(object rowIdent);

        bool IsRowCollapsed(object rowIdent);

        /// <summary>Shows the row's child rows; the number of rows shown anew.</summary>
        int ExpandRow(object rowIdent);

        /// <summary>The area of the view data the description names.</summary>
        IAreaData RetrieveAreaData(AreaDescription area);
    }
}
