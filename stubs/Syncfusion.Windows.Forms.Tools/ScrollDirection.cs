// Stands in for the Syncfusion control library (no registry serves it): the way tabs scroll.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum ScrollDirection
    {
        Left,
        Right
    }
}
