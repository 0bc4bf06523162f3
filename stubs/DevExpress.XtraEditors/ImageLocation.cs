// Stands in for the DevExpress control library (no registry serves it): where a button's image stands.
namespace DevExpress.XtraEditors
{
    public enum ImageLocation
    {
        Default,
        TopCenter,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomCenter
    }
}
