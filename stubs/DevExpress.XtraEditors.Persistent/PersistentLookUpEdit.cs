// Stands in for the DevExpress control library (no registry serves it): the settings of an editor that
// looks its value up in a list.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentLookUpEdit : PersistentPopupBase
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.LookUpEditViewInfo(this);
        }
    }
}
