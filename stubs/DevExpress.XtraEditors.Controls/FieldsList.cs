// Stands in for the DevExpress control library (no registry serves it): the columns of a lookup editor's
// drop-down list.
namespace DevExpress.XtraEditors.Controls
{
    public class FieldsList : XtraArrayList
    {
        public LookUpColumnInfo this[int index]
        {
            get { return (LookUpColumnInfo)base[index]; }
            set { base[index] = value; }
        }
    }
}
