// Stands in for the Syncfusion control library (no registry serves it): the direction of a
// gradient BrushInfo.
namespace Syncfusion.Drawing
{
    public enum GradientStyle
    {
        None,
        Horizontal,
        Vertical
    }
}
