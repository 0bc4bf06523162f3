// Stands in for the DevExpress control library (no registry serves it): the settings of a check box editor.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentCheckEdit : PersistentBaseEdit
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo(this);
        }
    }
}
