// Stands in for the DevExpress control library (no registry serves it): a component that keeps repository
// items, so that several editors (e.g. the edit items of a bar manager) share their settings.
using System.ComponentModel;
namespace DevExpress.XtraEditors.Repository
{
    public class PersistentRepository : Component
    {
        public RepositoryItemCollection Items { get; } = new RepositoryItemCollection();
    }
}
