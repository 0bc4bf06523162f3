// Stands in for the DevExpress control library (no registry serves it): where an editor is shown: on its
// own, or in place in a grid or a bar.
namespace DevExpress.XtraEditors
{
    public enum InplaceType
    {
        Standalone,
        Grid,
        Bars
    }
}
