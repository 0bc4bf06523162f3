/*
 * Supplies Office 2000 and Windows XP style painters for floating dock windows, control forms, the
 * quick customization bar, floating bars, dock controls and button links in bars and menus. Each
 * class overrides drawing hooks of its base painter. Most also re-declare PPainter so the
 * inherited primitives painter is seen as its concrete Office 2000 or Windows XP type, which
 * exposes that type's extra primitives. Several backgrounds are filled by asking the themed
 * Painter to draw the "rebar" part over bounds mapped through DrawArgs.CalcRectangle. The two link
 * painter classes carry identical logic over different base classes.
 */
namespace DevExpress.XtraBars.Painters {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.WXPaint;
    using DevExpress.Utils.Controls;
    using DevExpress.XtraBars.ViewInfo;
    using DevExpress.XtraBars.Docking;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing.Helpers;
    using DevExpress.Utils.Extensions;
    
    public class FloatingDockWindowControlFormOffice2000Painter : DevExpress.XtraBars.Controls.FloatingDockWindowControlFormPainter {
        /// <summary>
        /// The `as` cast yields null when the base primitives painter is not the Office 2000 type;
        /// DrawBorder dereferences it without a check, so it relies on the manager supplying that
        /// type.
        /// </summary>
        public PrimitivesPainterOffice2000 PPainter { get { return base.PPainter as PrimitivesPainterOffice2000; } }
        public FloatingDockWindowControlFormOffice2000Painter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Draws three nested one-pixel rings from the outside in: a flat frame in the darkened
        /// control color, a flat frame in the control color, then a plain control-colored
        /// rectangle. For a WindowRect of (0,0,100,50) they sit at (0,0,100,50), (1,1,98,48) and
        /// (2,2,96,46).
        /// </summary>
        public override void DrawBorder(DrawArgs e, ControlFormViewInfo vi) {
            Rectangle r = vi.WindowRect;
            Color clr = DrawParameters.Colors[BarColor.SubMenuBackColor];
            PPainter.DrawFlatFrame(e, r, ControlPaint.Dark(SystemColors.Control), false);
            // Shrinking by one pixel on every side puts the next ring just inside the previous
            // one, so they do not overdraw each other.
            r.Inflate(-1, -1);
            PPainter.DrawFlatFrame(e, r, SystemColors.Control, false);
            r.Inflate(-1, -1);
            PaintHelper.DrawRectangle(e.Graphics, SystemPens.Control, r);
        }
    }
}
namespace DevExpress.XtraBars.Painters {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.WXPaint;
    using DevExpress.Utils.Controls;
    using DevExpress.XtraBars.ViewInfo;
    using DevExpress.XtraBars.Docking;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing.Helpers;
    using DevExpress.Utils.Extensions;
    
    public class QuickCustomizationBarWindowsXPPainter : BarWindowsXPPainter {
        public QuickCustomizationBarWindowsXPPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Replaces the inherited background entirely and ignores sourceInfo. It draws the themed
        /// "rebar" part, with part and state 0, across the rectangle that CalcRectangle returns for
        /// the bar bounds.
        /// </summary>
        public override void DrawBackGround(DrawArgs e, BarControlViewInfo info, object sourceInfo) {
            var r = e.CalcRectangle(info.Bounds);
            Painter.Draw(PPainter.CreateArgs(e.Graphics, "rebar", r, 0, 0));
        }
    }
}
namespace DevExpress.XtraBars.Painters {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.WXPaint;
    using DevExpress.Utils.Controls;
    using DevExpress.XtraBars.ViewInfo;
    using DevExpress.XtraBars.Docking;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing.Helpers;
    using DevExpress.Utils.Extensions;
    
    public class FloatingWindowsXPBarPainter : FloatingBarPainter {
        public PrimitivesPainterWindowsXP PPainter { get { return base.PPainter as PrimitivesPainterWindowsXP; } }
        public FloatingWindowsXPBarPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Same background as the quick customization bar: the themed "rebar" part over the mapped
        /// bar bounds, with sourceInfo unused.
        /// </summary>
        public override void DrawBackGround(DrawArgs e, BarControlViewInfo info, object sourceInfo) {
            var r = e.CalcRectangle(info.Bounds);
            Painter.Draw(PPainter.CreateArgs(e.Graphics, "rebar", r, 0, 0));
        }
    }
}
namespace DevExpress.XtraBars.Painters {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.WXPaint;
    using DevExpress.Utils.Controls;
    using DevExpress.XtraBars.ViewInfo;
    using DevExpress.XtraBars.Docking;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing.Helpers;
    using DevExpress.Utils.Extensions;
    
    public class ControlFormWindowsXPPainter : ControlFormOffice2000Painter {
        public PrimitivesPainterWindowsXP PPainter { get { return base.PPainter as PrimitivesPainterWindowsXP; } }
        public ControlFormWindowsXPPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Two one-pixel rings: a dark outer edge on WindowRect, then a ring one pixel inside it in
        /// the sub-menu background color.
        /// </summary>
        public override void DrawBorder(DrawArgs e, ControlFormViewInfo vi) {
            Rectangle r = vi.WindowRect;
            PaintHelper.DrawRectangle(e.Graphics, SystemPens.ControlDark, r);
            r.Inflate(-1, -1);
            Color clr = DrawParameters.Colors[BarColor.SubMenuBackColor];
            // FromArgb with three components sets alpha to 255, so a translucent configured color
            // is drawn opaque. For example, (128,200,200,200) becomes (255,200,200,200).
            clr = Color.FromArgb(clr.R, clr.G, clr.B);
            PaintHelper.DrawRectangle(e.Graphics, e.Cache.GetPen(clr), r);
        }
    }
}
namespace DevExpress.XtraBars.Painters {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.WXPaint;
    using DevExpress.Utils.Controls;
    using DevExpress.XtraBars.ViewInfo;
    using DevExpress.XtraBars.Docking;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing.Helpers;
    using DevExpress.Utils.Extensions;
    
    public class DockControlWindowsXPPainter : CustomPainter {
        public PrimitivesPainterWindowsXP PPainter { get { return base.PPainter as PrimitivesPainterWindowsXP; } }
        public DockControlWindowsXPPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Fills the whole dock area with the themed "rebar" part first, then draws separators
        /// between rows on top of it. Horizontal separators are used for horizontal docks and
        /// vertical ones when the bar control is vertical.
        /// </summary>
        public override void Draw(DrawArgs e, CustomViewInfo info, object sourceInfo) {
            var vi = (DockControlViewInfo)info;
            Rectangle r = e.CalcRectangle(vi.Bounds);
            Painter.Draw(PPainter.CreateArgs(e.Graphics, "rebar", r, 0, 0));
            // Right and bottom docks walk rows from the last index down. The others walk from
            // index 0 up.
            bool reverse = vi.BarControl.DockStyle == BarDockStyle.Right || vi.BarControl.DockStyle == BarDockStyle.Bottom;
            int i = reverse ? vi.BarControl.RowCount - 1 : 0;
            // With RowCount 3, the forward walk visits i = 0 and 1, and the reverse walk visits i
            // = 2 and 1, so each case draws two separators. With zero or one row, neither
            // condition holds and no separator is drawn.
            while(reverse ? i > 0 : i < vi.BarControl.RowCount - 1) {
                if(vi.BarControl.IsVertical) DrawVerticalRowSeparator(e, vi.BarControl.GetRow(i));
                else DrawRowSeparator(e, vi.BarControl.GetRow(i));
                i += reverse ? -1 : +1;
            }
        }
        /// <summary>
        /// Draws a two-pixel groove just past the row's bottom edge, spanning the row's width: a
        /// shadow line, then a highlight line below it. For a RowRect with Y=10 and Height=24,
        /// shadow goes at y=34 and highlight at y=35.
        /// </summary>
        public virtual void DrawRowSeparator(DrawArgs e, DockRow row) { 
            Rectangle r = row.RowRect; 
            int h = 1; 
            // Bottom is computed before Height is overwritten. Reordering these two assignments
            // would move the groove.
            r.Y = r.Bottom; 
            r.Height = 1; 
            e.Graphics.FillRectangle(Manager.DrawParametersCore.Colors.Brushes(BarXPColor.ToolbarEdgeShadow), r); 
            r.Y += h; 
            e.Graphics.FillRectangle(Manager.DrawParametersCore.Colors.Brushes(BarXPColor.ToolbarEdgeHighlight), r); 
        }
        /// <summary>
        /// Vertical counterpart: a shadow column at RowRect.Right and a highlight column one pixel
        /// to its right, both as tall as the row.
        /// </summary>
        public virtual void DrawVerticalRowSeparator(DrawArgs e, DockRow row) { 
            Rectangle r = row.RowRect; 
            r.X = r.Right; 
            r.Width = 1; 
            e.Graphics.FillRectangle(Manager.DrawParametersCore.Colors.Brushes(BarXPColor.ToolbarEdgeShadow), r); 
            r.X++; 
            e.Graphics.FillRectangle(Manager.DrawParametersCore.Colors.Brushes(BarXPColor.ToolbarEdgeHighlight), r); 
        }
    }
}
namespace DevExpress.XtraBars.Painters {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.WXPaint;
    using DevExpress.Utils.Controls;
    using DevExpress.XtraBars.ViewInfo;
    using DevExpress.XtraBars.Docking;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing.Helpers;
    using DevExpress.Utils.Extensions;
    
    public class BarButtonWindowsXPLinkPainter : BarButtonLinkPainter {
        public PrimitivesPainterWindowsXP PPainter { get { return base.PPainter as PrimitivesPainterWindowsXP; } }
        public BarButtonWindowsXPLinkPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Unchecked links use the base glyph drawing. A checked link shows its own image when the
        /// glyph part is drawn and an image exists. Otherwise it gets the primitives painter's
        /// check mark inside GlyphRect.
        /// </summary>
        protected override void DrawLinkGlyphInMenu(BarLinkPaintArgs e, BarLinkState state) {
            if((e.LinkInfo.LinkState & BarLinkState.Checked) == 0) {
                base.DrawLinkGlyphInMenu(e, state);
                return;
            }
            Rectangle glyphRect = e.LinkInfo.GlyphRect;
            if(e.LinkInfo.IsDrawPart(BarLinkParts.Glyph) && PPainter.IsExistsLinkImage(e.LinkInfo.Link)) {
                DrawLinkNormalGlyph(e, false);
            }
            else {
                PPainter.DrawLinkCheckMark(e, e.LinkInfo.GlyphRect, state);
            }
        }
        protected override void DrawButtonLinkArrowAdormentsInMenu(BarLinkPaintArgs e, BarLinkState drawState) {
            // The primitives painter receives this painter's PPainter as its first argument, along
            // with the paint args and state.
            PPainter.DrawButtonLinkArrowAdormentsInMenu(PPainter, e, drawState);
        }
        /// <summary>
        /// Adornments are drawn after the base highlighted background so they appear on top of it.
        /// </summary>
        protected override void DrawButtonLinkHighlightedBackground(BarLinkPaintArgs e, BarLinkState drawState) {
            base.DrawButtonLinkHighlightedBackground(e, drawState);
            DrawLinkButtonAdorments(e, drawState);
        }
        protected override void DrawLinkButtonAdorments(BarLinkPaintArgs e, BarLinkState drawState) {
            // Falls back to the base adornments only when the primitives painter's call returns
            // zero. Any other result means the base drawing is skipped.
            if(PPainter.DrawLinkButtonAdorments(PPainter, e, drawState) == 0) base.DrawLinkButtonAdorments(e, drawState);
        }
    }
}
namespace DevExpress.XtraBars.Painters {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.WXPaint;
    using DevExpress.Utils.Controls;
    using DevExpress.XtraBars.ViewInfo;
    using DevExpress.XtraBars.Docking;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing.Helpers;
    using DevExpress.Utils.Extensions;
    
    /// <summary>
    /// Carries the same checked-glyph, arrow, highlight and adornment behaviour as
    /// BarButtonWindowsXPLinkPainter. The difference is that it derives from the large-button link
    /// painter, so unchecked glyphs and fallbacks go to that base.
    /// </summary>
    public class BarLargeButtonWindowsXPLinkPainter : BarLargeButtonLinkPainter {
        public PrimitivesPainterWindowsXP PPainter { get { return base.PPainter as PrimitivesPainterWindowsXP; } }
        public BarLargeButtonWindowsXPLinkPainter(BarManager manager) : base(manager) { }
        protected override void DrawLinkGlyphInMenu(BarLinkPaintArgs e, BarLinkState state) {
            if((e.LinkInfo.LinkState & BarLinkState.Checked) == 0) {
                base.DrawLinkGlyphInMenu(e, state);
                return;
            }
            Rectangle glyphRect = e.LinkInfo.GlyphRect;
            if(e.LinkInfo.IsDrawPart(BarLinkParts.Glyph) && PPainter.IsExistsLinkImage(e.LinkInfo.Link)) {
                DrawLinkNormalGlyph(e, false);
            }
            else {
                PPainter.DrawLinkCheckMark(e, e.LinkInfo.GlyphRect, state);
            }
        }
        protected override void DrawButtonLinkArrowAdormentsInMenu(BarLinkPaintArgs e, BarLinkState drawState) {
            PPainter.DrawButtonLinkArrowAdormentsInMenu(PPainter, e, drawState);
        }
        protected override void DrawButtonLinkHighlightedBackground(BarLinkPaintArgs e, BarLinkState drawState) {
            base.DrawButtonLinkHighlightedBackground(e, drawState);
            DrawLinkButtonAdorments(e, drawState);
        }
        protected override void DrawLinkButtonAdorments(BarLinkPaintArgs e, BarLinkState drawState) {
            if(PPainter.DrawLinkButtonAdorments(PPainter, e, drawState) == 0) base.DrawLinkButtonAdorments(e, drawState);
        }
    }
}
