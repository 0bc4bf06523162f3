// Stands in for the Syncfusion control library (no registry serves it): how ScrollButtons
// shows its two arrows: side by side pointing left and right (Vertical, for a tab row across the
// top or bottom), or stacked pointing up and down (Horizontal, for a tab column at a side).
namespace Syncfusion.Windows.Forms.Tools
{
    public enum ScrollButtonAppearance
    {
        Horizontal,
        Vertical
    }
}
