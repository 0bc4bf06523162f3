// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport class AbstractColumnSupport: the
// columns of a browsable grid and the painters and editors of their cells, as the derived support gives them.
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractColumnSupport : IColumnSupport
    {
        protected virtual IList<BrowsableGridColumnInfo> OnColumnInfos => new List<BrowsableGridColumnInfo>();

        public IList<BrowsableGridColumnInfo> ColumnInfos => OnColumnInfos;

        protected virtual Siemens.Automation.UI.Controls.Grid.CellPainter OnCreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            return null;
        }

        protected virtual Siemens.Automation.UI.Controls.Grid.CellEditor OnCreateEditor(BrowsableGridColumnInfo columnInfo)
        {
            return null;
        }
    }
}
