// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down image.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentImageEdit : PersistentPopupBase
    {
    }
}
