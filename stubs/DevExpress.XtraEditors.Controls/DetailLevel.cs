// Stands in for the DevExpress control library (no registry serves it): how much of an editor is drawn.
namespace DevExpress.XtraEditors.Controls
{
    public enum DetailLevel
    {
        Minimum,
        Full
    }
}
