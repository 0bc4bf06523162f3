// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ColumnChangedEventArgs, as the PLC languages name it:
// the columns of a grid whose settings (e.g. width) changed.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ColumnChangedEventArgs : System.EventArgs
    {
        public ColumnChangedEventArgs(IList<Column> columns)
        {
            Columns = columns;
        }

        public IList<Column> Columns { get; }
    }
}
