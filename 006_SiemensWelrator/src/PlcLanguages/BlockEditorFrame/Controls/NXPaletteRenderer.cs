/*
 * Paints a palette header in the NX style in a fixed order: a 3D header background, a bitmap arrow
 * rotated to the collapse state, separator lines, the base class status icon, a bold caption and a
 * focus frame. Sizes come straight from the shared PaletteDimensions values, with no host scale
 * factor applied. The caption is drawn with TextRenderer and gets an end ellipsis when the control
 * reports its text as eclipsed. Title drawing and arrow drawing each call
 * DisposeTitleAndArrowBrush after painting, as the classic renderer does.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls {
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using Siemens.Automation.UI.Controls;
    using PaletteElementPart = Siemens.Automation.UI.Controls.PaletteElement;
    using Siemens.Automation.UI.Controls.WindowlessFramework;

    using ControlPaint = Siemens.Automation.UI.Controls.Drawing.ControlPaint;

    /// <summary>
    /// NX header renderer whose drawing steps are private or non-virtual. Its OnPaintControl
    /// decides the order.
    /// </summary>
    internal class NXPaletteRenderer : LanguagePaletteRendererBase {
        Color trans2Bottom = Color.FromArgb(50, Color.White);

        #region Construction and Destruction
        internal NXPaletteRenderer(IPaletteHeaderRenderer control, IPaletteRenderer parent)
            : base(control, parent) {
            // Captures the UI culture LCID of the constructing thread at construction time.
            this.InitialLCID = Thread.CurrentThread.CurrentUICulture.LCID;
        }
        #endregion

        /// <summary>
        /// The separator lines are drawn after the background and arrow but before the icon and
        /// text. The status icon goes through the base DrawStatusIcon at its nominal size.
        /// </summary>
        public override void OnPaintControl(PaintEventArgs e, Icon statusIcon, bool captionFrame) {
            this.DrawBackGround(e.Graphics);
            this.DrawArrow(e.Graphics);
            this.DrawHorizontalAndVerticalLines(e.Graphics);
            base.DrawStatusIcon(e.Graphics, statusIcon, 0, 0);
            this.DrawTitle(e.Graphics);
            this.DrawFocusRect(e.Graphics);
        }

        /// <summary>
        /// A header that is not selected takes the hover-aware title colour. A selected
        /// PaletteHeaderElement gets white text on the theme Selection brush.
        /// </summary>
        protected void DrawTitle(Graphics graphics) {
            Brush captionBrush = this.BaseParent.Theme.Brush.Selection;

            if (this.BaseCtrl.Font != null) {
                using (Font captionFont = new Font(this.BaseCtrl.Font, FontStyle.Bold)) {
                    Color titleColor = Color.Empty;

                    if (!this.BaseCtrl.Selected) {
                        titleColor = this.GetTitleColor();
                    }
                    PaletteHeaderElement header = this.BaseCtrl as PaletteHeaderElement;
                    if (header != null) {
                        if (this.BaseCtrl.Selected) {
                            titleColor = this.BaseParent.Theme.Color.White;
                            Rectangle captionRect = header.CaptionRect;
                            // The selection fill moves 2 pixels left and widens by 10, e.g.
                            // (20,3,80,18) becomes (18,3,90,18), so it extends 8 pixels past the
                            // caption's right edge.
                            captionRect.X -= 2;
                            captionRect.Width += 10;
                            graphics.FillRectangle(captionBrush, captionRect);
                        }

                        // The text bounds follow the host's auto-scroll position, and X also adds
                        // the control's left bound. For example, Header X 24, scroll X −10 and
                        // Left 5 give X 19. The width then grows by 3.
                        HostElement hostElement = header.FindHostElement();
                        Rectangle stringBounds = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.Header];
                        stringBounds.X = stringBounds.X + hostElement.AutoScrollPosition.X + this.BaseCtrl.Bounds.Left;
                        stringBounds.Y = stringBounds.Y + hostElement.AutoScrollPosition.Y;
                        stringBounds.Width += 3;

                        this.DrawCaption(graphics, titleColor, captionFont, stringBounds);
                    }
                }
            }
            this.DisposeTitleAndArrowBrush();
        }

        /// <summary>
        /// Draws single-line GDI text in the given colour, with no brush. An end ellipsis is added
        /// only when IsTextEclipsed returns true. A null Caption draws nothing.
        /// </summary>
        private void DrawCaption(Graphics graphics, Color titleColor, Font captionFont, Rectangle stringBounds) {
            if (this.BaseCtrl.Caption != null) {
                TextFormatFlags flags = TextFormatFlags.SingleLine;
                if (this.BaseCtrl.IsTextEclipsed()) {
                    flags |= TextFormatFlags.EndEllipsis;
                }
                TextRenderer.DrawText(graphics, this.BaseCtrl.Caption, captionFont, stringBounds, titleColor, flags);
            }
        }

        /// <summary>
        /// The frame uses the Header item rectangle, or CaptionRect when the control is a
        /// PaletteHeaderElement.
        /// </summary>
        protected override void DrawFocusRect(Graphics graphics) {
            PaletteDimensions dims = PaletteDimensions.Instance;
            Rectangle captionRect = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.Header];
            PaletteHeaderElement header = this.BaseCtrl as PaletteHeaderElement;
            if (header != null) {
                captionRect = header.CaptionRect;
            }
            Rectangle statusIconRect = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.StatusIcon];

            // The frame with an icon starts at the icon less the offsets, is as wide as the
            // caption plus the icon width, and is shorter than the caption by
            // FocusRectHeightOffset.
            RectangleF focusRect = new Rectangle(statusIconRect.X - dims.FocusRectXOffset,
                                               statusIconRect.Y - dims.FocusRectYOffset,
                                               captionRect.Width + dims.IconSize.Width,
                                               captionRect.Height - dims.FocusRectHeightOffset);
            RectangleF drawFocusRect = this.BaseCtrl.StatusIcon == null ? captionRect : focusRect;
            // Without an icon, the caption rectangle is used instead. Either rectangle is
            // truncated to whole pixels and widened by TwoPixelOffset.
            drawFocusRect = new Rectangle((int)drawFocusRect.X, (int)drawFocusRect.Y, (int)drawFocusRect.Width + dims.TwoPixelOffset,
                                      (int)drawFocusRect.Height);

            // With focus and ShowEllipsis, the full dotted frame is drawn when there is an icon.
            // Without an icon, a frame of the unwidened width is drawn only when the text is
            // eclipsed. With focus but no ShowEllipsis, the frame narrows by TwoPixelOffset + 1.
            // Without focus, a solid highlight frame is drawn only when CaptionFrame is set;
            // otherwise nothing.
            if (this.BaseCtrl.ContainsFocus) {
                if (this.BaseCtrl.ShowEllipsis) {
                    if (this.BaseCtrl.StatusIcon != null) {
                        graphics.DrawRectangle(this.BaseParent.Theme.Pen.HighlightDot, drawFocusRect.X, drawFocusRect.Y,
                                               drawFocusRect.Width, drawFocusRect.Height);
                        return;
                    }
                    if (this.BaseCtrl.IsTextEclipsed()) {
                        graphics.DrawRectangle(this.BaseParent.Theme.Pen.HighlightDot, drawFocusRect.X, drawFocusRect.Y,
                                               drawFocusRect.Width - dims.TwoPixelOffset, drawFocusRect.Height);
                    }
                } else {
                    graphics.DrawRectangle(this.BaseParent.Theme.Pen.HighlightDot, drawFocusRect.X, drawFocusRect.Y, (int)drawFocusRect.Width - (dims.TwoPixelOffset + 1), drawFocusRect.Height);
                }
            } else if (this.BaseCtrl.CaptionFrame) {
                graphics.DrawRectangle(this.BaseParent.Theme.Pen.Highlight, drawFocusRect.X, drawFocusRect.Y,
                                       drawFocusRect.Width, drawFocusRect.Height);
            }
        }

        /// <summary>
        /// Draws the arrow only for collapsible palettes, from a fixed-size bitmap at the arrow
        /// item rectangle's origin. The bitmap is disposed after drawing.
        /// </summary>
        private void DrawArrow(Graphics graphics) {
            if (this.BaseParent.Collapsible) {
                Rectangle headerRect = this.BaseCtrl.ItemRectangle[(int)PaletteElementPart.Arrow];
                bool inDesignMode = false;
                if (this.BaseParent.Site != null) {
                    inDesignMode = this.BaseParent.IsDesignMode;
                }

                Rectangle newArrowRect = new Rectangle(headerRect.X, headerRect.Y, PaletteDimensions.Instance.NXArrowWidth, PaletteDimensions.Instance.NXArrowHeight);

                using (Bitmap arrowImage = ControlPaint.GetArrowImage(this.GetArrowBrush(), newArrowRect)) {
                    // Only Right (collapsed and not in design mode) or Down is chosen here. Right
                    // rotates the image 270 degrees and keeps the rectangle's Y.
                    ScrollButton scrollButton = this.BaseParent.Collapsed && !inDesignMode ? ScrollButton.Right : ScrollButton.Down;
                    int ArrowRectY = newArrowRect.Y;
                    switch (scrollButton) {
                        case ScrollButton.Up: {
                                arrowImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                break;
                            }
                        case ScrollButton.Down: {
                                // Down centres the arrow vertically using integer division, e.g.
                                // height 24, offset 1 and arrow height 8 give (24 − 1 − 8) / 2 =
                                // 7.
                                ArrowRectY = (this.BaseCtrl.Height - PaletteDimensions.Instance.NXVerticalLineHeightOffset - newArrowRect.Height) / 2;
                                break;
                            }
                        case ScrollButton.Left: {
                                arrowImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                break;
                            }
                        case ScrollButton.Right: {
                                arrowImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                break;
                            }
                    }
                    graphics.DrawImage(arrowImage, newArrowRect.X, ArrowRectY);
                }
                this.DisposeTitleAndArrowBrush();
            }
        }

        private void DrawBackGround(Graphics graphics) {
            // The top band height is derived from the client height. Draw3DEffectHeader gets the
            // whole client rectangle and that top band together with the theme header colour.
            int TopRectHeight = PaletteDimensions.Instance.TopRectHeight(this.BaseCtrl.ClientRectangle.Height);
            Rectangle topRect = new Rectangle(this.BaseCtrl.ClientRectangle.X,
                                              this.BaseCtrl.ClientRectangle.Y,
                                              this.BaseCtrl.ClientRectangle.Width,
                                              TopRectHeight);
            Rectangle bottomRect = new Rectangle(this.BaseCtrl.ClientRectangle.X,
                                                 TopRectHeight,
                                                 this.BaseCtrl.ClientRectangle.Width,
                                                 this.BaseCtrl.ClientRectangle.Height - TopRectHeight -
                                                 PaletteDimensions.Instance.HorizontalLineWidth);

            ControlPaint.Draw3DEffectHeader(graphics, this.BaseCtrl.ClientRectangle, topRect, this.BaseParent.Theme.Color.PaletteHeader);
        }

        private void DrawHorizontalAndVerticalLines(Graphics graphics) {
            // A dark line runs along the bottom pixel row of the client area.
            Pen pen = this.BaseParent.Theme.Pen.SeparatorDark;
            graphics.DrawLine(pen, this.BaseCtrl.ClientRectangle.X,
                              this.BaseCtrl.ClientRectangle.Y + this.BaseCtrl.ClientRectangle.Height - 1,
                              this.BaseCtrl.ClientRectangle.Width, this.BaseCtrl.ClientRectangle.Height - 1);
            // Collapsible palettes also get two vertical lines: a light one at
            // PaletteHeaderVerticalLinePos + DistanceBtnVerticalLines, ending
            // NXVerticalLineHeightOffset above the bottom, and a dark one at
            // PaletteHeaderVerticalLinePos, reaching the bottom row.
            if (this.BaseParent.Collapsible) {
                Pen BrightPen = this.BaseParent.Theme.Pen.SeparatorLight;

                graphics.DrawLine(BrightPen,
                                  this.BaseCtrl.ClientRectangle.X + PaletteDimensions.Instance.PaletteHeaderVerticalLinePos +
                                  PaletteDimensions.Instance.DistanceBtnVerticalLines,
                                  this.BaseCtrl.ClientRectangle.Y,
                                  PaletteDimensions.Instance.PaletteHeaderVerticalLinePos +
                                  PaletteDimensions.Instance.DistanceBtnVerticalLines,
                                  this.BaseCtrl.ClientRectangle.Height - PaletteDimensions.Instance.NXVerticalLineHeightOffset);
                graphics.DrawLine(pen,
                                  this.BaseCtrl.ClientRectangle.X + PaletteDimensions.Instance.PaletteHeaderVerticalLinePos,
                                  this.BaseCtrl.ClientRectangle.Y,
                                  PaletteDimensions.Instance.PaletteHeaderVerticalLinePos,
                                  this.BaseCtrl.ClientRectangle.Height - 1);
            }
        }
    }
}
