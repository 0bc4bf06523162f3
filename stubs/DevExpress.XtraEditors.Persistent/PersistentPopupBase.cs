// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentPopupBase : PersistentButtonEdit
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.PopupViewInfo(this);
        }
    }
}
