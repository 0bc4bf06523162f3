using System;
using System.Drawing;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    /// <summary>
    /// Headerlayouter for Freeze-Part-Palette
    /// </summary>
    public class LanguagePaletteHeaderLayouter : DefaultPaletteHeaderElementLayouter
    {
        /// <summary>
        /// The padding top of the header element.
        /// </summary>
        private const int HeaderElementPaddingTop = 2;

        /// <summary>
        /// The padding right of the header element.
        /// </summary>
        private const int HeaderElementPaddingRight = 35;

        /// <summary>
        /// Maximum width of extra element.
        /// </summary>
        private const int MaximumExtraElementWidth = 600;

        private static LanguagePaletteHeaderLayouter s_Instance = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        protected LanguagePaletteHeaderLayouter()
        {
        }

        /// <summary>
        /// Returns the instance of this layouter (singleton).
        /// </summary>
        public static LanguagePaletteHeaderLayouter GetInstance()
        {
            return s_Instance ?? (s_Instance = new LanguagePaletteHeaderLayouter());
        }

        /// <summary>
        /// Update the bounds of an extra element like the zoom bar of the 
        /// Main Part Palette.  Derived classes may overwrite this.
        /// </summary>
        public override void UpdateExtraElementBounds(Rectangle[] itemRectangles, UIElement extraElement, int headerHeight, int headerWidth, Point textLocation, float hostElementScaleFactor)
        {
            // Each constant is scaled by the host factor and then again by the display DPI helper,
            // so both scalings add up.
            int paddingTop = DpiAwarenessHelper.GetScaledValue((int)Math.Round(HeaderElementPaddingTop * hostElementScaleFactor));
            int paddingRight = DpiAwarenessHelper.GetScaledValue((int)Math.Round(HeaderElementPaddingRight * hostElementScaleFactor));
            int maximumExtraElementWidth = DpiAwarenessHelper.GetScaledValue((int)Math.Round(MaximumExtraElementWidth * hostElementScaleFactor));

            Rectangle currentItemsRectangle = itemRectangles[2];
            // The extra element starts right at the caption's right edge without a margin.
            int extraElementPositionX = currentItemsRectangle.Right;

            if (extraElement != null)
            {
                // Set extra element into place.
                extraElement.Location = new Point(extraElementPositionX, paddingTop);

                // Set extra element width.
                int availableWidth = Math.Min((headerWidth - extraElementPositionX - paddingRight), maximumExtraElementWidth);
                extraElement.Size = new Size(availableWidth, extraElement.Height);
            }
        }

        /// <summary>
        /// Returns the rectangles for the components of the header (caption, control).
        /// Derived classes may overwrite this to insert additional headers, e.g. custom ones.
        /// </summary>
        protected override int GetStringSize(Rectangle[] itemRectangles, PaletteDimensionsScaled dimensions, int headerHeight, Point nextItemLocation, string caption, Font captionFont, Graphics graphics, int headerWidth, UIElement extraElement, UIElement floatElement, Point captionTextLocation, float hostElementScaleFactor)
        {
            int stringSize = 0;
            using (Font boldCaptionFont = new Font(captionFont, FontStyle.Bold))
            {
                if (graphics != null)
                {
                    // This override disposes the passed graphics, so callers must not use it
                    // afterwards.
                    using (graphics)
                    {
                        StringFormat stringFormat = new StringFormat
                        {
                            FormatFlags = StringFormatFlags.NoWrap,
                            Trimming = StringTrimming.EllipsisCharacter
                        };
                        // Calculate what size the caption would have if it was drawn without a line break.
                        SizeF calculatedStringSize =
                            graphics.MeasureString(caption, boldCaptionFont, nextItemLocation, stringFormat);
                        stringSize = (int)(calculatedStringSize.Width);
                        nextItemLocation.Y = (int)(((float)headerHeight - calculatedStringSize.Height) / 2);

                        // Unlike the base version the caption is never trimmed to the available
                        // width here.
                        Size captionSize = new Size((int)Math.Ceiling(calculatedStringSize.Width + dimensions.SizeAfterText),
                            (int)Math.Ceiling(calculatedStringSize.Height));

                        nextItemLocation.X += (int)Math.Round(3 * hostElementScaleFactor); // this distance is what the Siemens.Automation.UI.Controls.WindowLessFramework.Palette does internally to handle the arrow-expand button

                        itemRectangles[2] = new Rectangle(nextItemLocation, captionSize);
                        stringFormat.Dispose();
                    }
                }
            }
            return stringSize;
        }
    }
}
