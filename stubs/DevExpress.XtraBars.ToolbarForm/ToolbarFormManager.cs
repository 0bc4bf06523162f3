// Stands in for the DevExpress control library (no registry serves it): the bar manager of a form whose
// title bar holds bar items.
using System.ComponentModel;
namespace DevExpress.XtraBars.ToolbarForm
{
    public class ToolbarFormManager : BarManager
    {
        public ToolbarFormManager()
        {
        }

        public ToolbarFormManager(IContainer container) : base(container)
        {
        }

        public ToolbarFormManager(bool designTimeManager)
        {
            IsDesignTimeManager = designTimeManager;
        }

        public bool IsDesignTimeManager { get; }
    }
}
