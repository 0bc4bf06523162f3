// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid event data ColumnHeaderGridOperationEventArgs, as the PLC languages name it:
// an operation on columns the column header starts (e.g. moving them), which a handler may refuse.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ColumnHeaderGridOperationEventArgs : System.EventArgs
    {
        public ColumnHeaderGridOperationEventArgs()
        {
        }

        public ColumnHeaderGridOperationEventArgs(ColumnHeaderGridOperation gridOperation, IList<string> columnIdentifiers)
        {
            GridOperation = gridOperation;
            ColumnIdentifiers = columnIdentifiers ?? new List<string>();
        }

        public ColumnHeaderGridOperation GridOperation { get; }

        /// <summary>The identifiers of the columns the operation is on.</summary>
        public IList<string> ColumnIdentifiers { get; } = new List<string>();

        /// <summary>Whether the operation may go on; a handler sets false to refuse it.</summary>
        public bool AllowOperation { get; set; } = true;
    }
}
