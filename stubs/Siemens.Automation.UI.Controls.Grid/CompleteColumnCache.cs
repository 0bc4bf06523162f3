// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CompleteColumnCache, as the PLC languages name it:
// all columns of a grid area; it tells when columns changed.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class CompleteColumnCache : List<Column>
    {
        public event EventHandler<ColumnChangedEventArgs> ColumnChangedEvent;
    }
}
