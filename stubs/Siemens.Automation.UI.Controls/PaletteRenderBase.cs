// Stands in for the host framework's Siemens.Automation.UI.Controls class PaletteRenderBase: the base of the
// renderers that paint a palette header, holding the header and the palette they paint for.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public abstract class PaletteRenderBase
    {
        protected IPaletteHeaderRenderer BaseCtrl { get; set; }

        protected IPaletteRenderer BaseParent { get; set; }

        public abstract void OnPaintControl(PaintEventArgs e, Icon statusIcon, bool captionFrame);

        protected abstract void DrawFocusRect(Graphics graphics);

        private Brush m_ArrowBrush;

        /// <summary>The culture (LCID) the renderer was made under.</summary>
        protected int InitialLCID { get; set; }

        /// <summary>The brush the header's arrow is drawn with, in the palette's title colour; kept until <see cref="DisposeTitleAndArrowBrush"/>.</summary>
        protected Brush GetArrowBrush()
        {
            return m_ArrowBrush ?? (m_ArrowBrush = new SolidBrush(BaseParent.Theme.Color.PaletteTitle));
        }

        /// <summary>Frees the brush of the arrow (a next paint makes it anew).</summary>
        protected void DisposeTitleAndArrowBrush()
        {
            m_ArrowBrush?.Dispose();
            m_ArrowBrush = null;
        }

        /// <summary>Draws the status icon at the header's icon place, moved by the offsets given.</summary>
        protected void DrawStatusIcon(Graphics graphics, Icon statusIcon, int yOffset, int xOffset)
        {
            if (graphics == null || statusIcon == null)
            {
                return;
            }
            graphics.DrawIcon(statusIcon, BaseCtrl.ItemRectangle[1].X + xOffset, BaseCtrl.ItemRectangle[1].Y + yOffset);
        }
    }
}
