// Stands in for the Syncfusion control library (no registry serves it): how a BrushInfo fills.
namespace Syncfusion.Drawing
{
    public enum BrushStyle
    {
        Solid,
        Gradient
    }
}
