// Stands in for the Syncfusion control library (no registry serves it): marks a control that can
// draw itself with visual styles. The parts call no member of it.
namespace Syncfusion.Windows.Forms
{
    public interface IThemedControl
    {
    }
}
