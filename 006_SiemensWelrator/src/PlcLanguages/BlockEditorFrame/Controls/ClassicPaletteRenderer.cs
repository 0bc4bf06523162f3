/*
 * Paints a palette header in the classic style by running a fixed sequence of drawing steps on one
 * Graphics: background fill, collapse arrow, status icon, bold caption, focus frame, then two
 * empty hook steps. Every size taken from PaletteDimensions is multiplied by the scale transform
 * of the hosting element, found through the UI element tree, or by 1 when no host is found. The
 * caption colour comes either from the selection background painter or from the base class
 * hover-aware title colour. Title drawing and arrow drawing each call DisposeTitleAndArrowBrush
 * after their own painting. Most steps are virtual, so a derived renderer can replace single
 * pieces while the order stays the same.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls {
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Threading;
    using System.Windows.Forms;

    using Siemens.Automation.UI.Controls;
    using PaletteElementPart = Siemens.Automation.UI.Controls.PaletteElement;
    using Siemens.Automation.UI.Controls.WindowlessFramework;
    using Siemens.Welrator.PlcLanguages.Utilities.Drawing;
    using Siemens.Welrator.PlcLanguages.Utilities.UserInterface;

    /// <summary>
    /// Classic header renderer whose drawing steps are virtual hooks. OnPaintControl calls them in
    /// a fixed order.
    /// </summary>
    internal class ClassicPaletteRenderer : LanguagePaletteRendererBase {
        #region Fields
        /// <summary>
        /// One icon renderer per instance, used only by DrawSizedStatusIcon to draw the status icon
        /// at the scaled size.
        /// </summary>
        private readonly SizedIconRenderer m_SizedIconRenderer = new SizedIconRenderer();
        #endregion

        #region Construction and Destruction
        internal ClassicPaletteRenderer(IPaletteHeaderRenderer control, IPaletteRenderer parent)
            : base(control, parent) {
            // Captures the LCID of the current thread's UI culture when the renderer is built, not
            // when it paints.
            this.InitialLCID = Thread.CurrentThread.CurrentUICulture.LCID;
        }
        #endregion

        /// <summary>
        /// The background must come first because every later step paints over it.
        /// DrawBackGroundFrame runs last, so an override of it ends up on top of everything else.
        /// </summary>
        public override void OnPaintControl(PaintEventArgs e, Icon statusIcon, bool captionFrame) {
            this.DrawBackGround(e.Graphics);
            this.DrawArrow(e.Graphics);
            this.DrawSizedStatusIcon(e.Graphics, statusIcon, 0, 0);
            this.DrawTitle(e.Graphics);
            this.DrawFocusRect(e.Graphics);
            this.DrawExtraElement(e.Graphics);
            this.DrawBackGroundFrame(e.Graphics);
        }

        /// <summary>
        /// Returns without drawing when the icon or the Graphics is null. Note that yOffset comes
        /// before xOffset in the parameter list. The icon is placed at the StatusIcon item
        /// rectangle shifted by the offsets.
        /// </summary>
        protected internal void DrawSizedStatusIcon(Graphics graphics, Icon statusIcon, int yOffset, int xOffset) {
            if (statusIcon == null) return;
            if (graphics == null) return;

            // Scales the nominal icon size and rounds to whole pixels, e.g. 16 × 1.25 = 20 and 16
            // × 1.1 = 17.6, which becomes 18.
            Size size = new Size((int)Math.Round(PaletteDimensions.Instance.IconSize.Width * this.HostElementScaleFactor),
                (int)Math.Round(PaletteDimensions.Instance.IconSize.Height * this.HostElementScaleFactor));
            int iconX = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.StatusIcon].X + xOffset;
            int iconY = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.StatusIcon].Y + yOffset;
            this.m_SizedIconRenderer.DrawScaledIcon(graphics, statusIcon, iconX, iconY, size);
        }

        /// <summary>
        /// Fully opaque by default; derived renderers can return a lower alpha.
        /// </summary>
        protected virtual int GetCaptionAlpha() {
            return 255;
        }

        /// <summary>
        /// Indexes the control's ItemRectangle array by the enum value. DrawArrow reads its
        /// rectangle through this method, so an override moves the arrow.
        /// </summary>
        protected virtual Rectangle GetItemRectangle(PaletteElementPart paletteEnum) {
            return this.BaseCtrl.ItemRectangle[(int)paletteEnum];
        }

        /// <summary>
        /// Draws nothing when the control has no font or is not a PaletteHeaderElement, but the
        /// brush disposal at the end still runs. The bold copy of the font is disposed when the
        /// using block ends.
        /// </summary>
        protected virtual void DrawTitle(Graphics graphics) {
            IPaletteHeaderRenderer captionCtrl = this.BaseCtrl;

            if (captionCtrl.Font != null) {
                using (Font captionFont = new Font(captionCtrl.Font, FontStyle.Bold)) {
                    PaletteHeaderElement header = captionCtrl as PaletteHeaderElement;
                    if (header != null) {
                        Color titleColor = Color.Empty;

                        // A selected header gets its background painted first, and the text colour
                        // that call returns is used. Otherwise the hover-aware colour from the
                        // base class is used.
                        if (captionCtrl.Selected) {
                            if (captionCtrl.Selected) {
                                titleColor = this.DrawCaptionBackground(graphics, header);
                            } else {
                                titleColor = this.GetTitleColor();
                            }
                        } else {
                            titleColor = this.GetTitleColor();
                        }

                        // The text is laid out in the Header item rectangle, not in the
                        // CaptionRect that the selection background fills.
                        Rectangle stringBounds = captionCtrl.ItemRectangle[(int)PaletteElementPart.Header];
                        this.DrawCaption(graphics, titleColor, captionFont, stringBounds);
                    }
                }
            }
            this.DisposeTitleAndArrowBrush();
        }

        /// <summary>
        /// Uses the header element's own CaptionRect as the area to fill.
        /// </summary>
        protected virtual Color DrawCaptionBackground(Graphics graphics, PaletteHeaderElement palHeaderElement) {
            return this.DrawCaptionBackground(graphics, palHeaderElement, palHeaderElement.CaptionRect);
        }

        /// <summary>
        /// Shared by all instances. It draws the caption on screen whenever FlagDrawIntoBitmap is
        /// false.
        /// </summary>
        private static readonly IStringSupport s_StringSupport = new ScalableGDIStringSupport();

        /// <summary>
        /// Keeps the origin and shrinks both sides by 2, e.g. (10,4,100,20) becomes (10,4,98,18).
        /// The background and the focus frame both use it, so they line up.
        /// </summary>
        private Rectangle GetConvertedCaptionRect(Rectangle rect) {
            return new Rectangle(rect.X, rect.Y, rect.Width - 2, rect.Height - 2);
        }

        /// <summary>
        /// Fills the caption area with the selected or inactive brush and returns the matching text
        /// colour.
        /// </summary>
        protected virtual Color DrawCaptionBackground(Graphics graphics, PaletteHeaderElement palHeaderElement, Rectangle captionRect) {
            IPaletteHeaderRenderer captionCtrl = this.BaseCtrl;
            IPaletteHeaderRendererInternal captionCtrlInternal = this.BaseCtrl as IPaletteHeaderRendererInternal;
            Color captionColor = Color.Black;

            Brush backgroundBrush;
            // Counts as selected when the control reports ShouldBeSelected through the internal
            // interface, or when it contains focus. A control without that interface is treated as
            // selected only while focused.
            bool selected = (captionCtrlInternal != null && captionCtrlInternal.ShouldBeSelected) || captionCtrl.ContainsFocus;

            this.GetCaptionColors(selected, out captionColor, out backgroundBrush);

            float scaleFactor = this.HostElementScaleFactor;
            PaletteDimensionsScaled header = new PaletteDimensionsScaled(scaleFactor);

            Rectangle convertCaptionRect = this.GetConvertedCaptionRect(captionRect);
            Rectangle iconRect = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.StatusIcon];
            // Grows the fill to at least the status icon height, e.g. caption 18 and icon 20 gives
            // 20, so the background covers the icon row too.
            convertCaptionRect.Height = Math.Max(convertCaptionRect.Height, iconRect.Height);
            // The brush comes from the theme through GetCaptionColors and is not disposed here.
            graphics.FillRectangle(backgroundBrush, convertCaptionRect);

            return captionColor;
        }

        /// <summary>
        /// Selected gives the theme Selection brush with theme White text. Anything else gives the
        /// Inactive brush with the default black text.
        /// </summary>
        protected virtual void GetCaptionColors(bool selected, out Color captionColor, out Brush backgroundBrush) {
            captionColor = Color.Black;
            if (selected) {
                backgroundBrush = this.BaseParent.Theme.Brush.Selection;
                captionColor = this.BaseParent.Theme.Color.White;
            } else {
                backgroundBrush = this.BaseParent.Theme.Brush.Inactive;
            }
        }

        /// <summary>
        /// Nothing is drawn when Caption is null. The temporary solid brush is disposed after the
        /// text is drawn.
        /// </summary>
        protected virtual void DrawCaption(Graphics graphics, Color titleColor, Font captionFont, Rectangle stringBounds) {
            if (this.BaseCtrl.Caption != null) {
                using (SolidBrush brush = new SolidBrush(titleColor)) {
                    // When drawing into a bitmap, the text is forced to Y = 1 and drawn with GDI+
                    // DrawString, whatever the item rectangle's Y is.
                    if(this.FlagDrawIntoBitmap) {
                        stringBounds.Y = 1;
                        graphics.DrawString(this.BaseCtrl.Caption, captionFont, brush, stringBounds);
                    } else {
                        // The pixel PageUnit stays set on this Graphics, so painting steps after
                        // this call also work in pixels.
                        graphics.PageUnit = GraphicsUnit.Pixel;
                        s_StringSupport.Draw(graphics, this.BaseCtrl.Caption, captionFont, brush, stringBounds);
                    }
                }
            }
        }

        /// <summary>
        /// Only a PaletteHeaderElement gets a focus frame. Any other control returns without
        /// drawing one.
        /// </summary>
        protected override void DrawFocusRect(Graphics graphics) {
            PaletteHeaderElement header = this.BaseCtrl as PaletteHeaderElement;
            if (header == null) return;
            this.DrawFocusRect(graphics, header.CaptionRect);
        }

        /// <summary>
        /// Draws only while the control has focus or CaptionFrame is set.
        /// </summary>
        protected virtual void DrawFocusRect(Graphics graphics, Rectangle rect) {
            bool containsFocus = this.BaseCtrl.ContainsFocus;
            bool captionFrame = this.BaseCtrl.CaptionFrame;
            if (!(containsFocus || captionFrame)) return;

            Rectangle captionRect = this.GetConvertedCaptionRect(rect);
            Rectangle statusIconRect = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.StatusIcon];

            var scaleFactor = this.HostElementScaleFactor;
            var headerScaled = new PaletteDimensionsScaled(scaleFactor);

            // Without a status icon, the frame is the shrunk caption grown by one pixel up and
            // left, e.g. (10,4,98,18) becomes (9,3,99,19). With an icon, it starts the scaled
            // offset before the icon and ends at the caption's right edge. For example, icon X 4,
            // caption left 24, width 98 and offset 2 give X 2 and width 24 − 4 + 98 + 2 = 120, so
            // the frame ends at 122.
            RectangleF focusRect = this.BaseCtrl.StatusIcon == null ? new Rectangle(captionRect.X - 1, captionRect.Y - 1,
                captionRect.Width + 1, captionRect.Height + 1) :
                new Rectangle(
                              statusIconRect.X - headerScaled.FocusRectXOffset,
                              statusIconRect.Y - headerScaled.FocusRectYOffset,
                              captionRect.Left - statusIconRect.Left + captionRect.Width + headerScaled.FocusRectXOffset,
                              Math.Max(captionRect.Height, statusIconRect.Height));

            // With focus, a solid white rectangle is drawn first and the dotted FocusDot pen goes
            // over it, so the gaps between the dots show white.
            if (containsFocus) {
                graphics.DrawRectangle(this.BaseParent.Theme.Pen.White, focusRect.X, focusRect.Y, focusRect.Width, focusRect.Height);
                graphics.DrawRectangle(this.BaseParent.Theme.Pen.FocusDot, focusRect.X, focusRect.Y, focusRect.Width, focusRect.Height);
            } else if (this.BaseCtrl.StatusIcon != null && !this.BaseParent.Collapsible) {
                graphics.DrawRectangle(
                                       this.BaseParent.Theme.Pen.Highlight,
                                       focusRect.X + headerScaled.ExtraControlMargin,
                                       focusRect.Y,
                                       focusRect.Width - headerScaled.DefaultHeaderHeight,
                                       focusRect.Height);
            } else {
                graphics.DrawRectangle(
                                       this.BaseParent.Theme.Pen.Highlight,
                                       focusRect.X,
                                       focusRect.Y,
                                       focusRect.Width - headerScaled.ExtraControlMargin,
                                       focusRect.Height);
            }
        }

        /// <summary>
        /// Empty hook that OnPaintControl calls last, after every other step.
        /// </summary>
        protected virtual void DrawBackGroundFrame(Graphics graphics) {
        }

        /// <summary>
        /// Empty hook that OnPaintControl calls just before DrawBackGroundFrame.
        /// </summary>
        protected virtual void DrawExtraElement(Graphics graphics) {
        }

        /// <summary>
        /// Fills the header with either the theme header brush or the control's BackColor, as
        /// PropertyHint selects.
        /// </summary>
        protected virtual void DrawBackGround(Graphics graphics) {
            PalettePropertyHint hint = this.BaseParent.PropertyHint;

            var theme = this.BaseParent.Theme;

            var brush = hint.UseThemeHeaderColor ? theme.Brush.PaletteHeader : (Brush)new SolidBrush(this.BaseCtrl.BackColor);

            bool ownsBrush = !hint.UseThemeHeaderColor;
            // Any solid brush, whether from the theme or built here, is swapped for an opaque
            // copy. For example, alpha 128 becomes 255 with the same colour. A non-solid theme
            // brush is used as it is.
            if (brush is SolidBrush) {
                var opaqueBrush = new SolidBrush(Color.FromArgb(255, ((SolidBrush)brush).Color));
                // Only the temporary brush made from BackColor is disposed before the swap; the
                // theme brush is left alone.
                if (ownsBrush) {
                    brush.Dispose();
                }
                brush = opaqueBrush;
                ownsBrush = true;
            }

            // Fills from the local origin with the control's size, whatever its position in
            // Bounds.
            graphics.FillRectangle(brush, new Rectangle(Point.Empty, this.BaseCtrl.Bounds.Size));
            // Brushes built here are disposed; the theme brush belongs to the
            // theme. The opaque copy made from a theme SolidBrush is disposed here too.
            if (ownsBrush) {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the arrow only for collapsible palettes. Design mode is checked only when the
        /// palette has a Site, and in design mode the arrow always points down.
        /// </summary>
        protected virtual void DrawArrow(Graphics graphics) {
            if (this.BaseParent.Collapsible) {
                PaletteDimensionsScaled headerScaled = new PaletteDimensionsScaled(this.HostElementScaleFactor);

                Rectangle arrowRect = this.GetItemRectangle(PaletteElementPart.Arrow);
                bool inDesignMode = false;
                if (this.BaseParent.Site != null) {
                    inDesignMode = this.BaseParent.IsDesignMode;
                }
                // A collapsed palette gets a right-pointing arrow: the height is cut by half the
                // width and the arrow moves right by the same amount, less the alignment. For
                // example, a 16×16 rectangle at (2,2) with alignment 1 becomes height 8 at X 9.
                // The expanded case does the same along Y.
                if (this.BaseParent.Collapsed && !inDesignMode) {
                    int arrowHeight = arrowRect.Width / 2;
                    arrowRect.Height -= arrowHeight;
                    arrowRect.X += arrowHeight;
                    arrowRect.X -= headerScaled.ArrowAlignmentToText;
                } else {
                    int arrowWidth = arrowRect.Height / 2;
                    arrowRect.Height -= arrowWidth;
                    arrowRect.Y += arrowWidth;
                    arrowRect.Y -= headerScaled.ArrowAlignmentToText;
                }

                Siemens.Automation.UI.Controls.Drawing.ControlPaint.DrawArrow(graphics, this.GetArrowBrush(), arrowRect,
                    this.BaseParent.Collapsed && !inDesignMode ? ScrollButton.Right : ScrollButton.Down);
                // Brush disposal happens only inside the collapsible branch.
                this.DisposeTitleAndArrowBrush();
            }
        }

        #region Private Functions
        /// <summary>
        /// Searches for the host element again on every read. The result is 1 when the control is
        /// not a UIElement or no host is found. DrawCaptionBackground and DrawFocusRect read it
        /// once into a local.
        /// </summary>
        private float HostElementScaleFactor {
            get {
                UIElement uiElement = this.BaseCtrl as UIElement;
                if (uiElement != null) {
                    HostElement hostElement = uiElement.FindHostElement();
                    if (hostElement != null) {
                        return hostElement.ScaleTransform;
                    }
                }
                return 1.0f;
            }
        }
        #endregion
    }
}
