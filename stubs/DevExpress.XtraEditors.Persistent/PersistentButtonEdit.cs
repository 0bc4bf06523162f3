// Stands in for the DevExpress control library (no registry serves it): the settings of a text editor with
// buttons.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentButtonEdit : PersistentTextEdit
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo(this);
        }
    }
}
