// Stands in for the Syncfusion control library (no registry serves it): the docking
// manager's controller of a docked window's state; an auto-hide tab page keeps the one it belongs
// to. The part calls no member of it.
namespace Syncfusion.Windows.Forms.Tools
{
    public abstract class DockStateControllerBase
    {
    }
}
