// Stands in for the DevExpress control library (no registry serves it): an editor whose image can be
// loaded and saved through the picture menu.
namespace DevExpress.XtraEditors.Controls
{
    public interface IPersisters
    {
    }
}
