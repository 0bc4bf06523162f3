// Stands in for the Syncfusion control library (no registry serves it): in which directions
// automatic scrolling during a drag speeds up.
namespace Syncfusion.Windows.Forms
{
    public enum AccelerateScrollingBehavior
    {
        None,
        Horizontal,
        Vertical,
        Both
    }
}
