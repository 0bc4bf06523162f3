// Stands in for the Syncfusion control library (no registry serves it): a scroll bar that shows
// the range and position its ScrollControl keeps.
namespace Syncfusion.Windows.Forms
{
    public interface IScrollBar
    {
        /// <summary>Shows the current minimum, maximum, page and position.</summary>
        void UpdateScrollInfo();
    }
}
