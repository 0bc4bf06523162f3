// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IGridOperation: rebuilds a grid from its view data.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGridOperation
    {
        void Rebuild();

        /// <summary>Fits the width of each column of the identifiers to its heading and cells (AllColumns: every column).</summary>
        void OptimizeColumns(object[] columnIdentifiers);
    }
}
