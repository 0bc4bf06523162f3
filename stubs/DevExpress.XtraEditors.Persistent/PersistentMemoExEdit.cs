// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down multi-line text.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentMemoExEdit : PersistentPopupBase
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.MemoExEditViewInfo(this);
        }
    }
}
