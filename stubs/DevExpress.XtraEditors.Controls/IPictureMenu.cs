// Stands in for the DevExpress control library (no registry serves it): an editor that offers the picture
// menu (cut, copy, paste, load, save of its image).
namespace DevExpress.XtraEditors.Controls
{
    public interface IPictureMenu
    {
    }
}
