// Stands in for the DevExpress control library (no registry serves it): the layout of one link: its
// bounds, glyph and caption.
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarLinkViewInfo
    {
        public BarLinkViewInfo(BarDrawParameters parameters, BarItemLink link)
        {
            DrawParameters = parameters;
            Link = link;
        }

        public BarDrawParameters DrawParameters { get; }

        public BarItemLink Link { get; }

        public Rectangle Bounds { get; set; }

        // The space between the link's bounds and its content on that side.
        protected virtual int CalcLinkIndent(BarIndent indent)
        {
            return 2;
        }

        public virtual Size GlyphSize
        {
            get { return new Size(16, 16); }
        }

        // Whether the link's glyph is drawn lighter when it is not highlighted.
        public virtual bool AllowDrawLighter
        {
            get { return true; }
        }

        public virtual Image GetLinkImage(BarLinkState state)
        {
            return Link == null || Link.Item == null ? null : Link.Item.Glyph;
        }

        // The size of the glyph and caption side by side, with a small margin.
        public virtual Size CalcLinkSize(Graphics g, object sourceObject)
        {
            Size glyph = GlyphSize;
            string caption = Link == null ? null : Link.Caption;
            Size text = string.IsNullOrEmpty(caption) ? Size.Empty : System.Windows.Forms.TextRenderer.MeasureText(g, caption, System.Windows.Forms.Control.DefaultFont);
            return new Size(glyph.Width + text.Width + 6, System.Math.Max(glyph.Height, text.Height) + 6);
        }

        public virtual void CalcViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            Bounds = r;
        }
    }
}
