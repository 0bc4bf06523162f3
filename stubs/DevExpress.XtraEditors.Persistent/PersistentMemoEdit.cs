// Stands in for the DevExpress control library (no registry serves it): the settings of a multi-line text
// editor.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentMemoEdit : PersistentTextEdit
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.MemoEditViewInfo(this);
        }
    }
}
