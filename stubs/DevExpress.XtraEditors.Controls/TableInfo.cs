// Stands in for the DevExpress control library (no registry serves it): what a lookup editor shows of its
// data source: the visible columns, the place of each field, the column shown in the edit box and the row
// of the current value (-1: none).
using System.Collections;
namespace DevExpress.XtraEditors.Controls
{
    public class TableInfo
    {
        public FieldsList Columns { get; } = new FieldsList();

        public ArrayList Indexes { get; } = new ArrayList();

        public int DisplayColumnIndex { get; set; }

        public int ValueIndex { get; set; } = -1;

        public SearchInfo SearchInfo { get; } = new SearchInfo();

        public void Clear()
        {
            Columns.Clear();
            Indexes.Clear();
            DisplayColumnIndex = 0;
            ValueIndex = -1;
        }
    }
}
