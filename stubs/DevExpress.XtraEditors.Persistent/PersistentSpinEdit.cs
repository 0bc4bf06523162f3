// Stands in for the DevExpress control library (no registry serves it): the settings of a numeric editor
// with spin buttons.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentSpinEdit : PersistentButtonEdit
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.SpinEditViewInfo(this);
        }
    }
}
