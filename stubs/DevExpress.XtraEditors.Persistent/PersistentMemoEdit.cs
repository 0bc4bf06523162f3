// Stands in for the DevExpress control library (no registry serves it): the settings of a multi-line text
// editor.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentMemoEdit : PersistentTextEdit
    {
        // The number of lines the editor is high; 0 keeps its height.
        public int LinesCount { get; set; }

        public bool AcceptsReturn { get; set; } = true;

        public bool AcceptsTab { get; set; }

        public bool WordWrap { get; set; } = true;

        public System.Windows.Forms.ScrollBars ScrollBars { get; set; } = System.Windows.Forms.ScrollBars.Vertical;

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.MemoEditViewInfo(this);
        }
    }
}
