// Stands in for the Syncfusion control library (no registry serves it): what a tab panel renderer
// needs of the control whose tabs it lays out and draws.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public interface ITabControl
    {
        bool ThemesEnabled { get; }

        ThemedTabDrawing ThemedDrawing { get; }

        /// <summary>Repaints the given part of the control.</summary>
        void OnRepaint(RectangleF affectedRect);

        Graphics GetGraphics();

        Control GetControl();

        bool IsDesignMode();

        /// <summary>The tabs scrolled: the scroll buttons show whether they can scroll further.</summary>
        void OnScrollPositionChanged();

        /// <summary>The tab panel needs a new layout.</summary>
        void OnTabPanelBoundsAffected();

        /// <summary>Lets the control's DrawItem handlers draw a tab; true when one did.</summary>
        bool OnDrawItem(DrawTabEventArgs eventArgs);
    }
}
