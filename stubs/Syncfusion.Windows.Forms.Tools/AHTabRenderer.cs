// Stands in for the Syncfusion control library (no registry serves it): lays out the tabs of an
// auto-hide strip in one row. Each tab is the group of one docked window.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class AHTabRenderer : SingleLineTabPanelRenderer
    {
        public AHTabRenderer(AHTabControlBase tabControl)
            : base(tabControl)
        {
        }

        /// <summary>The bounds of window <paramref name="groupIndex"/> in the group of tab
        /// <paramref name="tabIndex"/>; a group holds its one window, so only index 0 has bounds.</summary>
        public RectangleF GetGroupItemRect(int tabIndex, int groupIndex)
        {
            return groupIndex == 0 ? GetTabBounds(tabIndex) : RectangleF.Empty;
        }
    }
}
