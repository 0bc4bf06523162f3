// Stands in for the Syncfusion control library (no registry serves it): the base of the tab styles
// (TabControlAdv.TabStyle): draws the shape of one tab; the panel renderer draws its image and text.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public abstract class TabRendererBase
    {
        /// <summary>Draws the tab at <paramref name="bounds"/> of a strip on the
        /// <paramref name="alignment"/> side of the page, filled with <paramref name="backColor"/>.</summary>
        public abstract void DrawTab(Graphics g, Rectangle bounds, TabAlignment alignment, bool selected, Color backColor);

        /// <summary>The sides of a tab that do not touch the page.</summary>
        protected static Border3DSide OpenSides(TabAlignment alignment)
        {
            switch (alignment)
            {
                case TabAlignment.Bottom: return Border3DSide.Left | Border3DSide.Bottom | Border3DSide.Right;
                case TabAlignment.Left: return Border3DSide.Left | Border3DSide.Top | Border3DSide.Bottom;
                case TabAlignment.Right: return Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom;
                default: return Border3DSide.Left | Border3DSide.Top | Border3DSide.Right;
            }
        }
    }
}
