// Stands in for the DevExpress control library (no registry serves it): how a picture editor fits its
// picture.
namespace DevExpress.XtraEditors.Controls
{
    public enum PictureSizeMode
    {
        Clip,
        Stretch,
        Zoom,
        Squeeze
    }
}
