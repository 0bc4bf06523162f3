// Stands in for the DevExpress control library (no registry serves it): the settings of a text editor.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentTextEdit : PersistentBaseEdit
    {
        public TextEditStyles TextEditStyle { get; set; }

        public int MaxLength { get; set; }

        public char PasswordChar { get; set; }

        public System.Windows.Forms.CharacterCasing CharacterCasing { get; set; }

        public bool HideSelection { get; set; } = true;

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.TextEditViewInfo(this);
        }
    }
}
