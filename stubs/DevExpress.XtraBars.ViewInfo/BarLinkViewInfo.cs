// Stands in for the DevExpress control library (no registry serves it): the layout of one link: its state,
// the parts it draws, its size in a bar (horizontal or vertical) or in a menu.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarLinkViewInfo : CustomViewInfo
    {
        protected BarLinkParts drawParts;

        private Painters.BarLinkPainter painter;

        public BarLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters)
        {
            Link = link;
        }

        // The painter that draws the link; the kinds of link bring their own.
        public virtual Painters.BarLinkPainter Painter
        {
            get { return painter ?? (painter = CreatePainter()); }
        }

        protected virtual Painters.BarLinkPainter CreatePainter()
        {
            return new Painters.BarLinkPainter(Link == null ? null : Link.Manager);
        }

        public BarItemLink Link { get; }

        public BarManager Manager
        {
            get { return Link == null ? null : Link.Manager; }
        }

        // The control the link is shown in, as the last layout was given it.
        public Controls.CustomLinksControl BarControl { get; set; }

        // A static item that springs, in a control that shares out its width.
        public bool IsSpringLink
        {
            get
            {
                BarStaticItem item = Link == null ? null : Link.Item as BarStaticItem;
                return item != null && item.AutoSize == BarStaticItemSize.Spring && BarControl != null && BarControl.IsCanSpringLinks;
            }
        }

        public BarItemLink SpringLink
        {
            get { return IsSpringLink ? Link : null; }
        }

        // The graphics the link measures with.
        public BarGraphicsInfo BarGraphics { get; } = new BarGraphicsInfo();

        // The format of the caption: one line, centred vertically, ellipsis where it is cut; a link kind
        // that aligns its caption otherwise keeps its own copy here.
        protected StringFormat linkCaptionStringFormat;

        public virtual StringFormat LinkCaptionStringFormat
        {
            get { return DefaultCaptionFormat; }
        }

        private static readonly StringFormat DefaultCaptionFormat = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

        // The glyph size the link asks for; no handler changes it here.
        protected virtual Size RaiseGlyphSizeEvent(Size size)
        {
            return size;
        }

        // The rectangles of the link's parts (glyph, caption, open arrow, selection), Empty where unset.
        public BarLinkRects Rects { get; } = new BarLinkRects();

        public Rectangle GlyphRect
        {
            get { return Rects[BarLinkParts.Glyph]; }
        }

        // The frame of the link when selected in customization: its selection part, else its bounds.
        public Rectangle SelectRect
        {
            get { Rectangle r = Rects[BarLinkParts.Select]; return r.IsEmpty ? Bounds : r; }
        }

        public bool AllowDrawBackground { get; set; } = true;

        // Set for a link drawn inside another (a container's inner link): it looks as in a menu, with its glyph.
        public bool AlwaysDrawAsInMenu { get; set; }

        public bool AlwaysDrawGlyph { get; set; }

        // The brush of the bar behind the link; null for the scheme's bar colour.
        public Brush BarBackBrush { get; set; }

        // A link in a vertical bar is drawn turned, unless it stands in a menu.
        public bool IsDrawVerticalRotated
        {
            get { return IsVertical && !IsLinkInMenu; }
        }

        public BarLinkDrawMode DrawMode
        {
            get { return IsVertical ? BarLinkDrawMode.Vertical : 0; }
        }

        public virtual BarItemCaptionAlignment CaptionAlignment
        {
            get { return Link == null || Link.Item == null ? default(BarItemCaptionAlignment) : Link.Item.CaptionAlignment; }
        }

        public Rectangle Bounds { get; set; }

        public BarLinkState LinkState { get; private set; }

        // Whether the link stands in a menu (drawn as a menu row) rather than in a bar.
        public bool IsLinkInMenu { get; set; }

        public bool IsVertical { get; set; }

        // The point the mouse is at, in the bar's coordinates.
        public Point MousePosition { get; private set; }

        public virtual Size GlyphSize
        {
            get { return new Size(16, 16); }
        }

        public virtual bool AllowDrawLighter
        {
            get { return true; }
        }

        public virtual bool IsDrawAnyGlyph
        {
            get { return Link != null && Link.Item != null && Link.Item.Glyph != null; }
        }

        public bool IsDrawPart(BarLinkParts part)
        {
            return (drawParts & part) != 0;
        }

        public virtual Image GetLinkImage(BarLinkState state)
        {
            return Link == null || Link.Item == null ? null : Link.Item.Glyph;
        }

        public virtual bool CanDrawAs(BarLinkState state)
        {
            return true;
        }

        protected virtual int CalcLinkIndent(BarIndent indent)
        {
            return 2;
        }

        // Normal, or Disabled for a disabled item, or Highlighted under the manager's highlighted link.
        protected virtual BarLinkState CalcLinkState()
        {
            if (Link == null || Link.Item == null)
            {
                return BarLinkState.Normal;
            }
            if (!Link.Item.Enabled)
            {
                return BarLinkState.Disabled;
            }
            BarManager manager = Link.Manager;
            if (manager != null && manager.SelectionInfo.HighlightedLink == Link)
            {
                return BarLinkState.Highlighted;
            }
            return BarLinkState.Normal;
        }

        // The state the link is drawn in.
        public virtual BarLinkState CalcRealPaintState()
        {
            return CanDrawAs(LinkState) ? LinkState : BarLinkState.Normal;
        }

        // Recomputes the state and the parts to draw.
        public virtual void UpdateLinkInfo(object sourceObject)
        {
            Controls.CustomLinksControl control = sourceObject as Controls.CustomLinksControl;
            if (control != null) BarControl = control;
            LinkState = CalcLinkState();
            drawParts = BarLinkParts.Bounds | BarLinkParts.Select;
            if (IsDrawAnyGlyph)
            {
                drawParts |= BarLinkParts.Glyph;
            }
            if (!string.IsNullOrEmpty(Link == null ? null : Link.Caption))
            {
                drawParts |= BarLinkParts.Caption;
            }
        }

        public virtual void UpdateViewInfo(Point mousePosition)
        {
            MousePosition = mousePosition;
            UpdateLinkInfo(null);
        }

        protected virtual Size CalcCaptionSize(Graphics g)
        {
            string caption = Link == null ? null : Link.Caption;
            return string.IsNullOrEmpty(caption) ? Size.Empty : TextRenderer.MeasureText(g, caption, Control.DefaultFont);
        }

        protected virtual Size CalcRealCaptionSize(Graphics g)
        {
            return IsDrawPart(BarLinkParts.Caption) ? CalcCaptionSize(g) : Size.Empty;
        }

        protected virtual int CalcLinkContentsHeight(Graphics g)
        {
            return System.Math.Max(IsDrawPart(BarLinkParts.Glyph) ? GlyphSize.Height : 0, CalcRealCaptionSize(g).Height);
        }

        protected virtual Size CalcLinkHorizontalSize(Graphics g, object sourceObject)
        {
            int glyph = IsDrawPart(BarLinkParts.Glyph) ? GlyphSize.Width : 0;
            Size caption = CalcRealCaptionSize(g);
            int gap = glyph > 0 && caption.Width > 0 ? 2 : 0;
            return new Size(
                CalcLinkIndent(BarIndent.Left) + glyph + gap + caption.Width + CalcLinkIndent(BarIndent.Right),
                CalcLinkIndent(BarIndent.Top) + CalcLinkContentsHeight(g) + CalcLinkIndent(BarIndent.Bottom));
        }

        // A vertical bar turns the caption away: a link is as wide as the bar and as high as its glyph.
        protected virtual Size CalcLinkVerticalSize(Graphics g, object sourceObject)
        {
            int glyph = IsDrawPart(BarLinkParts.Glyph) ? GlyphSize.Height : CalcRealCaptionSize(g).Width;
            return new Size(
                CalcLinkIndent(BarIndent.Left) + GlyphSize.Width + CalcLinkIndent(BarIndent.Right),
                CalcLinkIndent(BarIndent.Top) + glyph + CalcLinkIndent(BarIndent.Bottom));
        }

        protected virtual int CalcLinkInMenuHeight(Graphics g, object sourceObject)
        {
            return CalcLinkIndent(BarIndent.Top) + System.Math.Max(GlyphSize.Height, CalcRealCaptionSize(g).Height) + CalcLinkIndent(BarIndent.Bottom);
        }

        public virtual Size CalcLinkSize(Graphics g, object sourceObject)
        {
            UpdateLinkInfo(sourceObject);
            if (IsLinkInMenu)
            {
                Size caption = CalcRealCaptionSize(g);
                return new Size(GlyphSize.Width + caption.Width + 4 * CalcLinkIndent(BarIndent.Left), CalcLinkInMenuHeight(g, sourceObject));
            }
            return IsVertical ? CalcLinkVerticalSize(g, sourceObject) : CalcLinkHorizontalSize(g, sourceObject);
        }

        protected virtual void CalcHorizontalViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            Bounds = r;
        }

        protected virtual void CalcVerticalViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            Bounds = r;
        }

        protected virtual void CalcInMenuViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            Bounds = r;
        }

        public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            if (IsLinkInMenu)
            {
                CalcInMenuViewInfo(g, sourceObject, r);
            }
            else if (IsVertical)
            {
                CalcVerticalViewInfo(g, sourceObject, r);
            }
            else
            {
                CalcHorizontalViewInfo(g, sourceObject, r);
            }
        }

        // Widens the link to the menu's width.
        public virtual void UpdateLinkWidthInSubMenu(int linkWidth)
        {
            Bounds = new Rectangle(Bounds.X, Bounds.Y, linkWidth, Bounds.Height);
        }
    }
}
