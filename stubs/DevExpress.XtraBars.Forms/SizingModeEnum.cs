// Stands in for the DevExpress control library (no registry serves it): the edge a control form is being
// sized by.
namespace DevExpress.XtraBars.Forms
{
    public enum SizingModeEnum
    {
        None,
        Left,
        Top
    }
}
