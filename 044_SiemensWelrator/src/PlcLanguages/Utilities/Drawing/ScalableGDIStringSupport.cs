/*
 * Measures and draws strings with TextRenderer and User32.DrawTextScaled rather than GDI+
 * DrawString, and one shared helper turns each StringFormat into TextFormatFlags. The Measure
 * overloads turn their layout width or area into an integer Size and pass it to
 * TextRenderer.MeasureText. The point- and coordinate-based Draw overloads first measure the text
 * to build a bounds rectangle, then draw into it. Every Draw takes its colour from the brush
 * through a temporary Pen and paints on a transparent background. Measuring keeps TextRenderer's
 * padding, while drawing turns it off with NoPadding.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Win32;

namespace Siemens.Welrator.PlcLanguages.Utilities.Drawing
{
    public class ScalableGDIStringSupport : GDIStringSupport
    {
        public override SizeF Measure(Graphics grfx, string text, Font font, int width, StringFormat format)
        {
            // Width caps the layout and the height is unbounded, so wrapped text grows downward to
            // as many lines as it needs.
            return TextRenderer.MeasureText(grfx, text, font, new Size(width, int.MaxValue), GetTextFormatFlagsFromStringFormat(format, measuring: true));
        }

        public override SizeF Measure(Graphics grfx, string text, Font font, SizeF layoutArea, StringFormat format)
        {
            // Size.Round rounds each dimension to the nearest integer before TextRenderer sees it,
            // e.g. 120.6 × 40.2 becomes 121 × 40.
            return TextRenderer.MeasureText(grfx, text, font, Size.Round(layoutArea), GetTextFormatFlagsFromStringFormat(format, measuring: true));
        }

        public override SizeF Measure(Graphics grfx, string text, Font font, Size layoutArea, StringFormat format)
        {
            return TextRenderer.MeasureText(grfx, text, font, layoutArea, GetTextFormatFlagsFromStringFormat(format, measuring: true));
        }

        public override SizeF Measure(Graphics grfx, string text, Font font, SizeF layoutArea, StringFormat format, out int linesFilled)
        {
            // Null or empty text reports zero lines and an empty size without calling
            // TextRenderer.
            if (string.IsNullOrEmpty(text))
            {
                linesFilled = 0;
                return SizeF.Empty;
            }

            TextFormatFlags measuringFormatFlags = GetTextFormatFlagsFromStringFormat(format, measuring: true);
            Size layoutSize = Size.Round(layoutArea);
            // The wrapped height divided by the height of one unwrapped line estimates the line
            // count, and Convert.ToInt32 rounds the float quotient: a height of 45 with single
            // lines of 15 gives 3, and 52 / 15 ≈ 3.47 also gives 3.
            Size measuredSize = TextRenderer.MeasureText(grfx, text, font, layoutSize, measuringFormatFlags);
            // Copy formatting settings, remove the wordwrap flag and force a single line
            TextFormatFlags singleLineMeasuringFormatFlags = measuringFormatFlags & ~TextFormatFlags.WordBreak | TextFormatFlags.SingleLine;

            // Measure all text on one single line, i.e. without any wordwrapping
            SizeF measuredSingleLineSize = TextRenderer.MeasureText(grfx, text, font, new Size(int.MaxValue, int.MaxValue), singleLineMeasuringFormatFlags);

            // Calculate approximate occupied line count
            linesFilled = System.Convert.ToInt32(measuredSize.Height / measuredSingleLineSize.Height);
            linesFilled = System.Math.Max(linesFilled, 1); // Ensure that linesFilled is 1 at minimum
            // The returned size uses the same flags and rounded area as the wrapped measurement
            // above, so it equals measuredSize.
            return TextRenderer.MeasureText(grfx, text, font, Size.Round(layoutArea), GetTextFormatFlagsFromStringFormat(format, measuring: true));
        }

        public override void Draw(Graphics grfx, string text, Font font, Brush brush, PointF point)
        {
            using Pen p = new Pen(brush);
            // Bounds start at the rounded point and take their size from the Measure overload
            // without a layout limit; when that size has no width or height, nothing is drawn.
            var textBounds = new Rectangle(Point.Round(point), Size.Round(Measure(grfx, text, font)));
            if (textBounds.Width > 0 && textBounds.Height > 0)
            {
                User32.DrawTextScaled(grfx, text, font, textBounds, p.Color, Color.Transparent);
            }
        }

        public override void Draw(Graphics grfx, string text, Font font, Brush brush, RectangleF layoutRectangle)
        {
            using Pen p = new Pen(brush);
            // Draws into the rounded rectangle with DrawTextScaled's default flags, with no size
            // check and no StringFormat conversion.
            User32.DrawTextScaled(grfx, text, font, Rectangle.Round(layoutRectangle), p.Color, Color.Transparent);
        }

        public override void Draw(Graphics grfx, string text, Font font, Brush brush, PointF point, StringFormat format)
        {
            using Pen p = new Pen(brush);
            var textBounds = new Rectangle(Point.Round(point), Size.Round(Measure(grfx, text, font)));
            if (textBounds.Width > 0 && textBounds.Height > 0)
            {
                // Works like the point overload without a format, but the StringFormat is
                // converted with measuring false, so NoPadding is added.
                User32.DrawTextScaled(grfx, text, font, textBounds, p.Color, Color.Transparent,
                    GetTextFormatFlagsFromStringFormat(format, measuring: false));
            }
        }

        public override void Draw(Graphics grfx, string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            // Forwards with isVertical false, so this override shares the size check of the
            // overload below.
            Draw(grfx, text, font, brush, layoutRectangle, format, false);
        }

        public void Draw(Graphics grfx, string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format, bool isVertical = false)
        {
            using Pen p = new Pen(brush);
            // Rectangles with zero or negative width or height are skipped; isVertical is passed
            // on to DrawTextScaled.
            if (layoutRectangle.Width > 0 && layoutRectangle.Height > 0)
            {
                User32.DrawTextScaled(grfx, text, font, Rectangle.Round(layoutRectangle), p.Color, Color.Transparent,
                    GetTextFormatFlagsFromStringFormat(format, measuring: false), isVertical);
            }

        }

        public override void Draw(Graphics grfx, string text, Font font, Brush brush, float x, float y)
        {
            using Pen p = new Pen(brush);
            // The casts truncate toward zero instead of rounding, so x = 3.7 gives 3 here while
            // the PointF overloads give 4.
            var textBounds = new Rectangle(new Point((int)x, (int)y), Size.Round(Measure(grfx, text, font)));
            if (textBounds.Width > 0 && textBounds.Height > 0)
            {
                User32.DrawTextScaled(grfx, text, font, textBounds, p.Color, Color.Transparent);
            }
        }

        public override void Draw(Graphics grfx, string text, Font font, Brush brush, float x, float y, StringFormat format)
        {
            using Pen p = new Pen(brush);
            // Builds the same truncated bounds as above and adds the format's flags for drawing.
            var textBounds = new Rectangle(new Point((int)x, (int)y), Size.Round(Measure(grfx, text, font)));
            if (textBounds.Width > 0 && textBounds.Height > 0)
            {
                User32.DrawTextScaled(grfx, text, font, textBounds, p.Color, Color.Transparent,
                    GetTextFormatFlagsFromStringFormat(format, measuring: false));
            }
        }

        /// <summary>
        /// TextBoxControl and PreserveGraphicsTranslateTransform are always set, the latter so that
        /// the Graphics translation is honoured; a null format returns just these base flags.
        /// </summary>
        private static TextFormatFlags GetTextFormatFlagsFromStringFormat(StringFormat format, bool measuring)
        {
            TextFormatFlags textFormatFlags = TextFormatFlags.Default;
            textFormatFlags |= TextFormatFlags.TextBoxControl;
            textFormatFlags |= TextFormatFlags.PreserveGraphicsTranslateTransform;
            if (!measuring)
            {
                textFormatFlags |= TextFormatFlags.NoPadding;
            }

            if (format == null)
            {
                return textFormatFlags;
            }

            // Flags that the inherited GetBaseTextFormatFlags derives from the format are OR-ed
            // onto the flags built so far.
            textFormatFlags |= GetBaseTextFormatFlags(format, textFormatFlags);
            return textFormatFlags;
        }
    }
}
