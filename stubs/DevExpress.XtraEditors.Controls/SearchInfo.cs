// Stands in for the DevExpress control library (no registry serves it): the incremental search of a lookup
// editor: the column searched and the text typed so far.
namespace DevExpress.XtraEditors.Controls
{
    public class SearchInfo
    {
        internal int columnIndex;
        internal string searchValue = string.Empty;

        public void Reset()
        {
            columnIndex = 0;
            searchValue = string.Empty;
        }
    }
}
