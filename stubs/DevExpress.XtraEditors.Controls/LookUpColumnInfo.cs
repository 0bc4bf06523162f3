// Stands in for the DevExpress control library (no registry serves it): a column of a lookup editor's
// drop-down list: the field it shows, its caption, width, format and alignment.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.TypeConverters;
namespace DevExpress.XtraEditors.Controls
{
    [TypeConverter(typeof(LookUpColumnInfoTypeConverter))]
    public class LookUpColumnInfo
    {
        // The column's place among the data source's fields, set by the editor that shows it.
        internal int orderIndex = -1;

        public LookUpColumnInfo() : this("", 5, "", LookUpFormatType.None, "", true)
        {
        }

        public LookUpColumnInfo(string fieldName) : this(fieldName, 5, "", LookUpFormatType.None, "", true)
        {
        }

        public LookUpColumnInfo(int width) : this("", width, "", LookUpFormatType.None, "", true)
        {
        }

        public LookUpColumnInfo(string fieldName, int width) : this(fieldName, width, "", LookUpFormatType.None, "", true)
        {
        }

        public LookUpColumnInfo(string fieldName, int width, string caption) : this(fieldName, width, caption, LookUpFormatType.None, "", true)
        {
        }

        public LookUpColumnInfo(string fieldName, int width, string caption, LookUpFormatType formatType) : this(fieldName, width, caption, formatType, "", true)
        {
        }

        public LookUpColumnInfo(string fieldName, int width, string caption, LookUpFormatType formatType, string formatString) : this(fieldName, width, caption, formatType, formatString, true)
        {
        }

        public LookUpColumnInfo(string fieldName, int width, string caption, bool visible) : this(fieldName, width, caption, LookUpFormatType.None, "", visible)
        {
        }

        public LookUpColumnInfo(string fieldName, int width, string caption, LookUpFormatType formatType, string formatString, bool visible)
        {
            FieldName = fieldName;
            Width = width;
            Caption = caption;
            FormatType = (FormatType)formatType;
            FormatString = formatString;
            Visible = visible;
        }

        public string FieldName { get; set; }

        public int Width { get; set; }

        public string Caption { get; set; }

        public FormatType FormatType { get; set; }

        public string FormatString { get; set; }

        public bool Visible { get; set; }

        // Whether the column stands left of the key column.
        public bool LeftSide { get; set; }

        public HorizontalAlignment Alignment { get; set; }
    }
}
