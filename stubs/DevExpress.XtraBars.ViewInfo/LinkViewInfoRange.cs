// Stands in for the DevExpress control library (no registry serves it): which of a control's link view
// infos a look-up searches (no caller names a value yet).
namespace DevExpress.XtraBars.ViewInfo
{
    public enum LinkViewInfoRange
    {
    }
}
