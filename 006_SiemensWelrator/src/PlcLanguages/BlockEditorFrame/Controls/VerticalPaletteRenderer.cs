/*
 * Paints a palette header that is laid out vertically. OnPaintControl runs the steps in this
 * order: fill the background, draw the collapse arrow, draw the status icon rotated 270 degrees,
 * draw the bold caption rotated -90 degrees, then draw the focus or caption-frame rectangle. The
 * sub-rectangles come from BaseCtrl.ItemRectangle: index 0 holds the arrow, 1 the status icon and
 * 2 the caption text. Scaled margins and offsets come from PaletteDimensionsScaled, built from the
 * host element's scale factor.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    using System;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Controls.Drawing;
    using Siemens.Automation.UI.Controls.WindowlessFramework;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    
    internal class VerticalPaletteRenderer : LanguagePaletteRendererBase
    {
        public VerticalPaletteRenderer(
            IPaletteHeaderRenderer control,
            IPaletteRenderer parent)
            : base(control, parent)
        {
        }

        /// <summary>
        /// Falls back to 1, meaning unscaled dimensions, when BaseCtrl is not a UIElement or has no
        /// host element.
        /// </summary>
        private float HostElementScaleFactor
        {
            get
            {
                var uiElement = BaseCtrl as UIElement;
                if (uiElement != null)
                {
                    var hostElement = uiElement.FindHostElement();
                    if (hostElement != null)
                    {
                        return hostElement.ScaleTransform;
                    }
                }

                return 1;
            }
        }

        /// <summary>
        /// Order matters: the background fill covers the whole bounds, so it must come first, and
        /// the focus rectangle is drawn last so it sits on top of the caption. The status icon is
        /// drawn with zero offsets.
        /// </summary>
        public override void OnPaintControl(PaintEventArgs e, Icon statusIcon, bool captionFrame)
        {
            DrawBackground(e.Graphics);
            DrawArrow(e.Graphics);
            DrawStatusIcon(e.Graphics, statusIcon, 0, 0);
            DrawTitle(e.Graphics);
            DrawFocusRect(e.Graphics);
        }

        /// <summary>
        /// Does nothing when the icon or the graphics is null. A bitmap copy of the icon is rotated
        /// 270 degrees to match the vertical header, drawn at the top-left of item rectangle 1
        /// shifted by the offsets, and disposed afterwards. Note that yOffset comes before xOffset
        /// in the parameter list.
        /// </summary>
        protected internal void DrawStatusIcon(Graphics graphics, Icon statusIcon, int yOffset, int xOffset)
        {
            if (statusIcon == null)
            {
                return;
            }

            if (graphics == null)
            {
                return;
            }

            using (var bmp = statusIcon.ToBitmap())
            {
                bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                graphics.DrawImage(bmp, BaseCtrl.ItemRectangle[1].X + xOffset, BaseCtrl.ItemRectangle[1].Y + yOffset);
            }
        }

        /// <summary>
        /// Only a PaletteHeaderElement exposes CaptionRect, so other controls get no focus
        /// rectangle.
        /// </summary>
        protected override void DrawFocusRect(Graphics graphics)
        {
            var paletteControl = (BaseCtrl as PaletteHeaderElement);
            if (paletteControl == null)
            {
                return;
            }

            DrawFocusRect(graphics, paletteControl.CaptionRect);
        }

        /// <summary>
        /// Draws only when the control has focus or a caption frame is requested.
        /// </summary>
        protected virtual void DrawFocusRect(Graphics graphics, Rectangle rect)
        {
            var be = BaseCtrl.ContainsFocus;
            if (!(be || BaseCtrl.CaptionFrame))
            {
                return;
            }

            var rectConverted = GetConvertedCaptionRect(rect);
            var itemRectangle = BaseCtrl.ItemRectangle[1];

            var paletteDimensions = new PaletteDimensionsScaled(HostElementScaleFactor);
            // Without a status icon, the rectangle is the caption rect trimmed and then grown by
            // one pixel. For example, (10,20,30,100) becomes (10,20,28,98) and then (9,19,29,99).
            // With an icon, it starts at the icon's rectangle minus the scaled offsets and ends
            // exactly at the trimmed caption's right edge, because the two X offsets cancel out.
            // Its height is the larger of the two heights.
            var focusRect =
                BaseCtrl.StatusIcon == null
                    ? new Rectangle(
                        rectConverted.X - 1,
                        rectConverted.Y - 1,
                        rectConverted.Width + 1,
                        rectConverted.Height + 1)
                    : new Rectangle(
                        itemRectangle.X - paletteDimensions.FocusRectXOffset,
                        itemRectangle.Y - paletteDimensions.FocusRectYOffset,
                        rectConverted.Left - itemRectangle.Left + rectConverted.Width + paletteDimensions.FocusRectXOffset,
                        Math.Max(rectConverted.Height, itemRectangle.Height));

            if (be)
            {
                // With focus, a white pass is drawn first and the FocusDot pen is drawn over the
                // same rectangle.
                graphics.DrawRectangle(BaseParent.Theme.Pen.White, focusRect);
                graphics.DrawRectangle(BaseParent.Theme.Pen.FocusDot, focusRect);
            }
            else if (BaseCtrl.StatusIcon != null && !BaseParent.Collapsible)
            {
                // Caption frame without focus, with a status icon, on a palette that is not
                // collapsible: the highlight is moved right by ExtraControlMargin and narrowed by
                // DefaultHeaderHeight.
                graphics.DrawRectangle(
                    BaseParent.Theme.Pen.Highlight,
                    focusRect.X + paletteDimensions.ExtraControlMargin,
                    focusRect.Y,
                    focusRect.Width - paletteDimensions.DefaultHeaderHeight,
                    focusRect.Height);
            }
            else
            {
                // Any other unfocused caption frame keeps the left edge and is narrowed by
                // ExtraControlMargin.
                graphics.DrawRectangle(
                    BaseParent.Theme.Pen.Highlight,
                    focusRect.X,
                    focusRect.Y,
                    focusRect.Width - paletteDimensions.ExtraControlMargin,
                    focusRect.Height);
            }
        }

        /// <summary>
        /// Keeps the origin and trims 2 pixels from both the width and the height.
        /// </summary>
        private Rectangle GetConvertedCaptionRect(Rectangle rect)
        {
            return new Rectangle(rect.X, rect.Y, rect.Width - 2, rect.Height - 2);
        }

        private void DrawBackground(Graphics graphics)
        {
            var hint = BaseParent.PropertyHint;
            var theme = BaseParent.Theme;
            // The theme brush is shared, while a brush built from BackColor is created here. Only
            // the one created here is disposed after the fill.
            var brush = hint.UseThemeHeaderColor ? theme.Brush.PaletteHeader : new SolidBrush(BaseCtrl.BackColor);

            // Fills in local coordinates, from the origin to the control's size.
            graphics.FillRectangle(brush, new Rectangle(Point.Empty, BaseCtrl.Bounds.Size));

            if (!hint.UseThemeHeaderColor)
            {
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws nothing when there is no font or the control is not a PaletteHeaderElement, but
        /// the title and arrow brush is released either way.
        /// </summary>
        private void DrawTitle(Graphics graphics)
        {
            var paletteHeaderCtrl = BaseCtrl;
            var paletteHeaderCtrlInternal = BaseCtrl as IPaletteHeaderRendererInternal;
            if (paletteHeaderCtrl.Font != null)
            {
                using (var captionFont = new Font(paletteHeaderCtrl.Font, FontStyle.Bold))
                {
                    var paletteControl = paletteHeaderCtrl as PaletteHeaderElement;
                    if (paletteControl != null)
                    {
                        var stringBounds = paletteHeaderCtrl.ItemRectangle[2];
                        var titleColor = Color.Empty;
                        if (paletteHeaderCtrl.Selected)
                        {
                            System.Drawing.Brush captionBackgroundBrush;
                            // An active selection (ShouldBeSelected or focus) gets the selection
                            // brush and white text. An inactive selection gets the inactive brush
                            // and the normal title colour.
                            if ((paletteHeaderCtrlInternal != null && paletteHeaderCtrlInternal.ShouldBeSelected)
                                || paletteHeaderCtrl.ContainsFocus)
                            {
                                captionBackgroundBrush = BaseParent.Theme.Brush.Selection;
                                titleColor = BaseParent.Theme.Color.White;
                            }
                            else
                            {
                                captionBackgroundBrush = BaseParent.Theme.Brush.Inactive;
                                titleColor = GetTitleColor();
                            }

                            // Rectangle is a struct, so this adjusts a copy and leaves CaptionRect
                            // unchanged. Moving X left by 2 and cutting the width by 2 moves the
                            // right edge 4 pixels left, for example (10,20,30,100) becomes
                            // (8,20,28,100).
                            var selectedSegmentsRect = paletteControl.CaptionRect;
                            selectedSegmentsRect.X -= 2;
                            selectedSegmentsRect.Width -= 2;

                            graphics.FillRectangle(captionBackgroundBrush, selectedSegmentsRect);
                        }
                        else
                        {
                            titleColor = GetTitleColor();
                        }

                        DrawCaption(graphics, titleColor, captionFont, stringBounds);
                    }
                }
            }

            DisposeTitleAndArrowBrush();
        }

        private void DrawCaption(
            Graphics graphics,
            Color titleColor,
            Font captionFont,
            Rectangle stringBounds)
        {
            // A null caption draws nothing.
            if (BaseCtrl.Caption != null)
            {
                using (var captionBrush = new SolidBrush(titleColor))
                {
                    // The transform and clip are saved so they can be restored in the finally
                    // block. Without this, the rotation and the clip would leak into the focus
                    // rectangle drawn next.
                    var transformMatrix = graphics.Transform;
                    var clipRect = graphics.ClipBounds;
                    try
                    {
                        graphics.SetClip(stringBounds);
                        // Rotating by -90 degrees makes the text run bottom to top. ClipBounds
                        // read after the rotation gives the string bounds in rotated coordinates,
                        // so centring the text in that rectangle centres it in item rectangle 2.
                        graphics.RotateTransform(-90);

                        var rect = new RectangleF(
                            graphics.ClipBounds.X,
                            graphics.ClipBounds.Y,
                            graphics.ClipBounds.Width,
                            graphics.ClipBounds.Height);

                        using (var format = new StringFormat()
                        {
                            Alignment = StringAlignment.Center,
                            LineAlignment = StringAlignment.Center
                        })
                        {
                            graphics.DrawString(BaseCtrl.Caption, captionFont, captionBrush, rect, format);
                        }
                    }
                    finally
                    {
                        graphics.Transform = transformMatrix;
                        graphics.SetClip(clipRect);
                    }
                }
            }
        }

        /// <summary>
        /// Only collapsible palettes get an arrow.
        /// </summary>
        private void DrawArrow(Graphics graphics)
        {
            if (BaseParent.Collapsible)
            {
                var paletteDimensions = new PaletteDimensionsScaled(HostElementScaleFactor);
                var arrowRect = BaseCtrl.ItemRectangle[0];

                var designMode = false;
                // Design mode is read only when the parent is sited, and is otherwise treated as
                // false.
                if (BaseParent.Site != null)
                {
                    designMode = BaseParent.IsDesignMode;
                }

                // Collapsed (outside design mode): the arrow uses the lower half of its rectangle,
                // raised by ArrowAlignmentToText, and points up. For a 16x16 rectangle at the
                // origin this gives (0, 8 - a, 16, 8). Otherwise, the height is cut by half the
                // width and X moves right by half the width minus the alignment, giving (8 - a, 0,
                // 16, 8), and the arrow points right.
                if (BaseParent.Collapsed && !designMode)
                {
                    var halfHeight = arrowRect.Height / 2;

                    arrowRect.Height -= halfHeight;
                    arrowRect.Y += halfHeight;
                    arrowRect.Y -= paletteDimensions.ArrowAlignmentToText;
                }
                else
                {
                    var halfWidth = arrowRect.Width / 2;

                    arrowRect.Height -= halfWidth;
                    arrowRect.X += halfWidth;
                    arrowRect.X -= paletteDimensions.ArrowAlignmentToText;
                }

                Siemens.Automation.UI.Controls.Drawing.ControlPaint.DrawArrow(
                    graphics,
                    GetArrowBrush(),
                    arrowRect,
                    BaseParent.Collapsed && !designMode ? ScrollButton.Up : ScrollButton.Right);

                // Releases the arrow brush obtained just above once the arrow has been drawn.
                DisposeTitleAndArrowBrush();
            }
        }
    }
}
