// Stands in for the DevExpress control library (no registry serves it): the settings of a text editor.
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Holds a text editor's settings; Assign copies the base part, then, only from another text
    /// editor's settings, its null-input, style, length, mask and format fields one by one.
    /// </summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        public override string EditorTypeName
        {
            get { return "TextEdit"; }
        }

        public MaskProperties Mask { get; } = new MaskProperties();

        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public FormatInfo EditFormat { get; } = new FormatInfo();

        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;

        public TextEditStyles TextEditStyle { get; set; }

        public int MaxLength { get; set; }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemTextEdit source = item as RepositoryItemTextEdit;
            if (source != null)
            {
                AllowNullInput = source.AllowNullInput;
                TextEditStyle = source.TextEditStyle;
                MaxLength = source.MaxLength;
                Mask.MaskType = source.Mask.MaskType;
                Mask.EditMask = source.Mask.EditMask;
                Mask.Culture = source.Mask.Culture;
                Mask.UseMaskAsDisplayFormat = source.Mask.UseMaskAsDisplayFormat;
                DisplayFormat.FormatType = source.DisplayFormat.FormatType;
                DisplayFormat.FormatString = source.DisplayFormat.FormatString;
                EditFormat.FormatType = source.EditFormat.FormatType;
                EditFormat.FormatString = source.EditFormat.FormatString;
            }
        }
    }
}
