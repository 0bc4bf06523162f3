using System.Drawing;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    /// <summary>
    /// Contains the layout definitions for vertically orientated palettes.
    /// </summary>
    public class VerticalPaletteHeaderLayouter : DefaultPaletteHeaderElementLayouter
    {
        private static VerticalPaletteHeaderLayouter s_Instance = null;
        private const int EXTRA_ELEMENT_TOP = 2;

        /// <summary>
        /// Gets the unique instance of the layouter for this class.
        /// </summary>
        /// <returns>The unique instance of the layouter for this class.</returns>
        public static VerticalPaletteHeaderLayouter Instance()
        {
            // Lazy creation without locking; each call reassigns the same instance.
            return s_Instance = s_Instance ?? new VerticalPaletteHeaderLayouter();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        protected VerticalPaletteHeaderLayouter()
        {
        }

        /// <summary>
        /// Returns the rectangles for the components of the header (caption, control).
        /// </summary>
        /// <param name="targetRectangles">Pre-initialized array of rectangles (empty rectangles).
        /// Must contain at least three rectangles.</param>
        /// <param name="stringSize">Returns the length of the string for the caption.</param>
        /// <param name="properties">The layout properties for the palette header.</param>
        public override void LayoutHeader(ref Rectangle[] targetRectangles, ref int stringSize, IPaletteHeaderLayoutProperties properties)
        {
            Point extraElementLocation = new Point();

            // A null array is replaced, but a passed array must already hold at least three
            // elements.
            if (targetRectangles == null)
            {
                targetRectangles = new Rectangle[3];
                for (int i = 0; i < 3; i++)
                {
                    targetRectangles[i] = Rectangle.Empty;
                }
            }

            PaletteDimensionsScaled dimensions = new PaletteDimensionsScaled(properties.ScaleFactor);

            Point currentItemLocation = new Point();

            // Determine position of expand-arrow (collapse-button).
            if (properties.Collapsible)
            {
                // In vertical headers the arrow sits at the bottom, so its "left" margin is used
                // as the distance from the bottom edge.
                int yOffset = RendererFactory.RendererStyle == RendererStyles.NXCollapseButtonStyle ? dimensions.NXExpandArrowLeftMargin : dimensions.ExpandArrowLeftMargin;
                int width = RendererFactory.RendererStyle == RendererStyles.NXCollapseButtonStyle ? dimensions.NXExpandArrowSize.Width : dimensions.ExpandArrowSize.Width;
                Size expandSize = RendererFactory.RendererStyle == RendererStyles.NXCollapseButtonStyle ? dimensions.NXExpandArrowSize : dimensions.ExpandArrowSize;

                // Centers the arrow horizontally, e.g. header width 21 and arrow width 9 give x =
                // 6.
                Point currentExpandArrowLocation =
                    new Point((properties.HeaderWidth - width) / 2, properties.HeaderHeight - yOffset - expandSize.Height);

                targetRectangles[0] = new Rectangle(currentExpandArrowLocation, expandSize);
                // Moves the running y below the arrow area; in non-classic styles this adds twice
                // the arrow y, which grows with header height.
                currentItemLocation.Y += (RendererFactory.RendererStyle == RendererStyles.ClassicStyle ? dimensions.NXArrowHeight + dimensions.ExpandArrowSize.Height : dimensions.NXExpandArrowSize.Height + currentExpandArrowLocation.Y * 2);
            }
            else
            {
                targetRectangles[0] = Rectangle.Empty;
            }

            bool hasCaption = !string.IsNullOrEmpty(properties.Caption);

            // Determine position of the icon.
            if (!properties.IconSize.IsEmpty)
            {
                // Icons wider than the header are drawn from x = 0 instead of a negative x.
                currentItemLocation.X = properties.HeaderWidth > properties.IconSize.Width ? (properties.HeaderWidth - properties.IconSize.Width) / 2 : 0;
                targetRectangles[1] = new Rectangle(currentItemLocation, properties.IconSize);
                // Adds the icon width to y, as the icon is rotated in this orientation.
                currentItemLocation.Y += properties.IconSize.Width;
            }
            else if (properties.Collapsible == false && hasCaption)
            {
                // when not collapsible only check if we have a caption as in this case we want to leave a clean header
                currentItemLocation.Y = dimensions.NonCollapsibleWithoutIconPaletteHeaderTextMargin;
            }

            // Determine the position of the caption.
            if (hasCaption)
            {
                if (properties.Collapsible && RendererFactory.RendererStyle == RendererStyles.ClassicStyle)
                {
                    currentItemLocation.Y += dimensions.CollapsiblePaletteHeaderTextMargin;
                }
                if (properties.CaptionFont != null)
                {
                    // The graphics is also disposed here, after GetStringSize returns.
                    using (Graphics graphics = properties.CreateGraphics())
                    {
                        stringSize = GetStringSize(targetRectangles, dimensions,
                            properties.HeaderHeight, currentItemLocation,
                            properties.Caption, properties.CaptionFont,
                            graphics, properties.HeaderWidth, null, null,
                            extraElementLocation, properties.ScaleFactor);
                    }
                }
            }
            DeleteCaches();
        }

        /// <summary>
        /// Returns the rectangles for the components of the header (caption, control).
        /// </summary>
        protected override int GetStringSize(Rectangle[] itemRectangles, PaletteDimensionsScaled dimensions, int headerHeight, Point nextItemLocation, string caption, Font captionFont, Graphics graphics, int headerWidth, UIElement extraElement, UIElement floatElement, Point captionTextLocation, float hostElementScaleFactor)
        {
            int stringSize = 0;
            if (graphics == null)
            {
                return stringSize;
            }
            using (Font boldCaptionFont = new Font(captionFont, FontStyle.Bold))
            {
                StringFormat stringFormat = new StringFormat
                {
                    FormatFlags = StringFormatFlags.NoWrap,
                    Trimming = StringTrimming.EllipsisCharacter
                };

                SizeF calculatedStringSize = graphics.MeasureString(caption, boldCaptionFont, nextItemLocation, stringFormat);
                stringSize = (int)(calculatedStringSize.Width);

                Rectangle arrowRect = itemRectangles[0];

                // Calculate how much space is available between optional icon and extra element/float element.
                int spaceBetweenNameAndExtraElement = arrowRect.Top - dimensions.ExpandArrowLeftMargin;
                if (extraElement != null)
                {
                    if (floatElement != null)
                    {
                        spaceBetweenNameAndExtraElement -= extraElement.Height + dimensions.ExtraControlMargin;
                    }
                    else
                    {
                        spaceBetweenNameAndExtraElement -= (extraElement.Height + dimensions.ExtraControlMargin + dimensions.SizeAfterText + dimensions.ExpandArrowTopBottomMargin);
                    }
                }
                if (floatElement != null)
                {
                    spaceBetweenNameAndExtraElement -= (floatElement.Height + dimensions.ExtraControlMargin + dimensions.FloatControlRightMargin + dimensions.SizeAfterText);
                }

                if (spaceBetweenNameAndExtraElement < 0)
                {
                    calculatedStringSize.Width = dimensions.MinimumCaptionWidth;
                }
                else if (spaceBetweenNameAndExtraElement < calculatedStringSize.Width)
                {
                    calculatedStringSize.Width = spaceBetweenNameAndExtraElement;
                }

                // Width and height are swapped because the caption is drawn rotated.
                Size captionSize = new Size((int)System.Math.Ceiling(calculatedStringSize.Height),
                    (int)System.Math.Ceiling(calculatedStringSize.Width + dimensions.SizeAfterText));

                // The caption ends just above the arrow by its margin; for a non-collapsible
                // header the arrow rectangle is empty, so its top is 0 and y becomes negative.
                itemRectangles[2] = new Rectangle(new Point(dimensions.SizeAfterText, arrowRect.Top - captionSize.Height - dimensions.ExpandArrowLeftMargin),
                    captionSize);

                stringFormat.Dispose();
            }
            return stringSize;
        }

        /// <summary>
        /// Update the bounds of an extra element like the zoom bar of the 
        /// Main Part Palette.  Derived classes may overwrite this.
        /// </summary>
        public override void UpdateExtraElementBounds(Rectangle[] itemRectangles, UIElement extraElement, int headerHeight, int headerWidth, Point textLocation, float hostElementScaleFactor)
        {
            // Scaled only by the host factor, not by the display DPI helper.
            int extraElementTop = (int)System.Math.Round(EXTRA_ELEMENT_TOP * hostElementScaleFactor);

            Rectangle currentItemsRectangle = itemRectangles[2];
            if (extraElement != null)
            {
                // Set extra element into place.
                extraElement.Location = new Point(extraElementTop, extraElementTop);

                // Fills the height from the top padding to the caption top, less the caption text
                // offset.
                int availableHeight = currentItemsRectangle.Top - textLocation.Y - extraElementTop;

                // While an edit element is editing its size is kept so the edit is not disturbed.
                if (!(extraElement is IEditElement editElement) || !editElement.IsEditing)
                {
                    // Set extra element width.
                    extraElement.Size = new Size(currentItemsRectangle.Width, availableHeight);
                }
                else
                {
                    extraElement.Size = new Size(extraElement.Width, extraElement.Height);
                }
            }
        }
    }
}
