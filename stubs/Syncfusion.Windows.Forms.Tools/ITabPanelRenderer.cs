// Stands in for the Syncfusion control library (no registry serves it): lays out, draws and
// scrolls the tabs of a tab panel and answers which tab lies where.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public interface ITabPanelRenderer
    {
        /// <summary>The panel's settings or tabs changed since the last Layout.</summary>
        bool NeedLayout { get; }

        TabPanelData TabPanelData { get; set; }

        /// <summary>Where the tabs go, in the control's client area.</summary>
        RectangleF Bounds { get; set; }

        bool CanScrollLeft { get; }

        bool CanScrollRight { get; }

        void Layout(Graphics g, bool fromPaint);

        /// <summary>Given the room along the strip (Width) and across it (Height), gives the length
        /// all tabs need (Width) and the strip's thickness (Height).</summary>
        void GetPreferredSize(Graphics g, ref SizeF size);

        void ValidateScrollOffset(bool selectedTab, bool invalidate);

        Rectangle GetTabBounds(int index);

        int HitTestTabs(PointF point, bool inTransformedCoOrds);

        void Scroll(ScrollIncrement increment, ScrollDirection direction);

        void OnPaint(Graphics g, Rectangle clipRectangle);

        void OnMouseMove(MouseEventArgs e);

        void OnMouseLeave(System.EventArgs e);

        void OnMouseUp(MouseEventArgs e);

        void OnMouseDown(MouseEventArgs e);

        void OnGotFocus(System.EventArgs e);

        void OnLostFocus(System.EventArgs e);

        bool ProcessCmdKey(ref Message msg, Keys keyData);
    }
}
