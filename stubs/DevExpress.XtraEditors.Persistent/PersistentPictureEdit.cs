// Stands in for the DevExpress control library (no registry serves it): the settings of a picture editor.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentPictureEdit : PersistentBaseEdit
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.PictureEditViewInfo(this);
        }
    }
}
