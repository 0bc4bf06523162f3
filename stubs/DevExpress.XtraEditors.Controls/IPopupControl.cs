// Stands in for the DevExpress control library (no registry serves it): a popup of an editor (drop-down
// list, calendar ...).
namespace DevExpress.XtraEditors.Controls
{
    public interface IPopupControl
    {
    }
}
