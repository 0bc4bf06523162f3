// Stands in for the Syncfusion control library (no registry serves it): the colours and fonts a
// tab panel renderer uses where the control sets none.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public interface ITabPanelDefaultProperties
    {
        Color DefaultActiveTabColor();

        Font DefaultActiveTabFont();

        Color DefaultInactiveTabColor();

        Color DefaultTabForeColor();

        Color DefaultFixedSingleBorderColor();

        Font DefaultInactiveTabFont();

        Color DefaultTabPanelBackgroundColor();

        Font DefaultTabPanelFont();
    }
}
