// Stands in for the host framework's Siemens.Automation.UI.Controls interface IPaletteHeaderElementLayouter:
// places the parts of a palette header (arrow, caption, status icon, an extra element) in its bounds.
using System.Drawing;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Automation.UI.Controls
{
    public interface IPaletteHeaderElementLayouter
    {
        void LayoutHeader(ref Rectangle[] targetRectangles, ref int stringSize, IPaletteHeaderLayoutProperties properties);

        void UpdateExtraElementBounds(Rectangle[] itemRectangles, UIElement extraElement, int headerHeight, int headerWidth, Point textLocation, float hostElementScaleFactor);
    }
}
