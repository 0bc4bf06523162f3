// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Selection: the selected areas
// of a grid.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class Selection : IEnumerable<AreaDescription>
    {
        public List<AreaDescription> Areas { get; } = new List<AreaDescription>();

        /// <summary>The selected areas (AreaDescription), in the order selected.</summary>
        public ArrayList SelectionAreaList => ArrayList.Adapter(Areas);

        /// <summary>The first area selected; null while nothing is selected (the grid marks no cell by default).</summary>
        public AreaDescription FirstSelectedAreaConsideringDefaultSelection => Areas.FirstOrDefault();

        public int Count => Areas.Count;

        /// <summary>Whether one area is selected.</summary>
        public bool IsSingleSelectionArea => Areas.Count == 1;

        /// <summary>Whether one area of one cell (one column of one row) is selected.</summary>
        public bool IsSingleCellSelectionArea => Areas.Count == 1 && !Areas[0].IsAllColumns && Areas[0].ColumnIdentifiers.Length == 1 && !Areas[0].IsAllRows && Areas[0].NumOfRows == 1;

        /// <summary>Whether the columns selected are all the columns of the grid (whole rows).</summary>
        public bool CheckRowSelected(IList<object> columnIdentifiers, IColumnAccess columns) => columns.All(c => columnIdentifiers.Contains(c.Identifier));

        /// <summary>The first area that holds the row (every row for an all-rows area), or null.</summary>
        public AreaDescription ContainsRow(object rowIdentifier) => Areas.FirstOrDefault(a => a.IsAllRows || a.RowIdentifiers.Contains(rowIdentifier));

        /// <summary>The first area that holds the column (every column for an all-columns area), or null.</summary>
        public AreaDescription ContainsColumn(object columnIdentifier) => Areas.FirstOrDefault(a => a.IsAllColumns || a.ColumnIdentifiers.Contains(columnIdentifier?.ToString()));

        public IEnumerator<AreaDescription> GetEnumerator() => Areas.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
