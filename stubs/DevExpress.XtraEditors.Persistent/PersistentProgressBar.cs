// Stands in for the DevExpress control library (no registry serves it): the settings of a progress bar.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentProgressBar : PersistentBaseEdit
    {
        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.ProgressBarViewInfo(this);
        }
    }
}
