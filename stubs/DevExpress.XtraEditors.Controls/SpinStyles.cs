// Stands in for the DevExpress control library (no registry serves it): how a spin editor's two arrows
// stand.
namespace DevExpress.XtraEditors.Controls
{
    public enum SpinStyles
    {
        Vertical,
        Horizontal
    }
}
