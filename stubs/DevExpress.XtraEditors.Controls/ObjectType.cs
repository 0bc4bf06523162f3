// Stands in for the DevExpress control library (no registry serves it): the part of an editor that a point
// hits.
namespace DevExpress.XtraEditors.Controls
{
    public enum ObjectType
    {
        None,
        Editor,
        Popup,
        Button
    }
}
