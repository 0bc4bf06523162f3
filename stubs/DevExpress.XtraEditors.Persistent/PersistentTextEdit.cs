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

        // The text shown in grey while the editor is empty.
        public string NullValuePrompt { get; set; } = "";

        public System.Windows.Forms.ContextMenu ContextMenu { get; set; }

        // Whether the editor edits in a mask box (a text box that keeps to the edit mask).
        public bool UseMaskBox { get; set; }

        public DevExpress.XtraEditors.Mask.MaskData MaskData { get; } = new DevExpress.XtraEditors.Mask.MaskData();

        // The mask by its named settings (mask, its manager, placeholder ...).
        public DevExpress.XtraEditors.Mask.MaskSettings MaskSettings { get; } = new DevExpress.XtraEditors.Mask.MaskSettings();

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.TextEditViewInfo(this);
        }
    }
}
