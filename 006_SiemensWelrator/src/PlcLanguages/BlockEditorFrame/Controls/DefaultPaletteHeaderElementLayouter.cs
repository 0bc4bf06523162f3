using Siemens.Automation.UI.Controls;
using System;
using System.Drawing;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    /// <summary>
    /// Implementation of IPaletteHeaderElementLayouter that
    /// can be used by all (as of 5/17/2010) palette
    /// implementations to position the components of the
    /// header (caption, control).
    /// This class implements the singleton pattern.
    /// Derived classes should overwrite the public methods 
    /// and use new singleton instances to avoid the 
    /// implementation interferences in other derived classes.
    /// </summary>
    public class DefaultPaletteHeaderElementLayouter : IPaletteHeaderElementLayouter
    {
        /// <summary>
        /// Each derived layouter keeps its own static instance, so the instance returned here is
        /// only ever of this exact type and its per-call state is shared by all callers.
        /// </summary>
        private static DefaultPaletteHeaderElementLayouter s_Instance = null;

        /// <summary>
        /// The fields below hold the state of the current LayoutHeader call only; the three
        /// rectangle caches are reset at its end, so they never outlive one layout pass.
        /// </summary>
        private int m_HeaderHeight = 0;
        private int m_HeaderWidth = 0;
        private Func<Graphics> m_CreateGraphics;
        private PaletteDimensionsScaled m_PaletteDimensionsScaled = null;
        private Rectangle m_ArrowRectangleCache;
        private Rectangle m_IconRectangleCache;
        private Rectangle m_CaptionRectangleCache;
        private bool m_Collapsible;
        private Size m_IconSize;

        /// <summary>
        /// Default constructor
        /// </summary>
        protected DefaultPaletteHeaderElementLayouter()
        {
        }

        /// <summary>
        /// Current font used to paint the caption.
        /// </summary>
        protected Font CaptionFont { get; set; }

        /// <summary>
        /// The current caption text.
        /// </summary>
        protected string Caption { get; set; }

        /// <summary>
        /// Calculates the rectangle with the position and size for the arrow.
        /// </summary>
        protected virtual Rectangle ArrowRectangle
        {
            get
            {
                // A non-collapsible header reserves no space for the arrow, so the icon then
                // starts at x = 0.
                if (!m_Collapsible)
                {
                    return Rectangle.Empty;
                }
                // Rectangle.Empty doubles as "not computed yet"; a computed rectangle at the
                // origin with zero size would be recomputed, which gives the same result.
                if (m_ArrowRectangleCache.IsEmpty)
                {
                    int x = m_PaletteDimensionsScaled.NXExpandArrowLeftMargin;
                    // Centers the arrow vertically, e.g. header height 21 and arrow height 9 give
                    // y = 6; integer division drops the half pixel.
                    int y = (m_HeaderHeight - m_PaletteDimensionsScaled
                        .NXExpandArrowSize.Height) / 2;
                    Point location = new Point(x, y);
                    m_ArrowRectangleCache = new Rectangle(location, m_PaletteDimensionsScaled.NXExpandArrowSize);
                }
                return m_ArrowRectangleCache;
            }
        }

        /// <summary>
        /// Calculates the rectangle with the position and size for the icon.
        /// </summary>
        protected virtual Rectangle IconRectangle
        {
            get
            {
                if (m_IconRectangleCache.IsEmpty)
                {
                    // Right + Left leaves a gap after the arrow equal to its left margin, e.g.
                    // margin 4 and width 9 give x = 13 + 4 = 17.
                    int x = ArrowRectangle.Right + ArrowRectangle.Left;
                    int y = (int)(((double)m_HeaderHeight - m_IconSize.Height) / 2);
                    // The icon rectangle is one pixel taller than the icon, so the caption height
                    // taken from it is at least icon height + 1.
                    m_IconRectangleCache = new Rectangle(x, y, m_IconSize.Width, m_IconSize.Height + 1);
                }
                return m_IconRectangleCache;
            }
        }

        /// <summary>
        /// Calculates the rectangle with the position and size for the caption.
        /// </summary>
        protected virtual Rectangle CaptionRectangle
        {
            get
            {
                if (m_CaptionRectangleCache.IsEmpty)
                {
                    // Without a graphics factory or when it yields null the caption gets an empty
                    // rectangle, and the cache stays empty so the next read tries again.
                    using (Graphics graphics = m_CreateGraphics?.Invoke())
                    {
                        if (graphics == null)
                        {
                            return Rectangle.Empty;
                        }
                        int y;
                        int widthString;
                        int heightString;

                        Rectangle iconRect = IconRectangle;
                        // Can be zero or negative for a narrow header; the measured width then
                        // comes from the trimming rules of MeasureString.
                        int maximumStringWidth = m_HeaderWidth - iconRect.Right;
                        using (Font boldCaptionFont = new Font(CaptionFont,
                            FontStyle.Bold))
                        {
                            StringFormat stringFormat = new StringFormat
                            {
                                FormatFlags = StringFormatFlags.MeasureTrailingSpaces
                                    | StringFormatFlags.NoWrap,
                                Trimming = StringTrimming.EllipsisCharacter
                            };
                            // Trailing blanks are cut and exactly one space is added, and
                            // MeasureTrailingSpaces counts it, so every caption gets the same gap
                            // of one space on its right.
                            SizeF stringSize = graphics.MeasureString(Caption.
                                TrimEnd() + " ", boldCaptionFont,
                                maximumStringWidth, stringFormat);
                            stringFormat.Dispose();
                            widthString = (int)stringSize.Width;
                            // The caption is at least as tall as the icon rectangle so both share
                            // a vertical center line.
                            heightString = (int)Math.Max(stringSize.Height,
                                iconRect.Height);
                            y = (int)(((double)m_HeaderHeight - heightString) / 2);
                        }
                        // Only the left margin is added to x; the width is not reduced by it, so
                        // the rectangle may extend that many pixels past the header width.
                        m_CaptionRectangleCache = new Rectangle(iconRect.Right + m_PaletteDimensionsScaled.NXCaptionLeftMargin, y, widthString, heightString);
                    }
                }
                return m_CaptionRectangleCache;
            }
        }

        /// <summary>
        /// Returns the instance of this layouter (singleton)
        /// </summary>
        public static DefaultPaletteHeaderElementLayouter Instance()
        {
            // Lazy creation without locking; meant for use from the UI thread only.
            return s_Instance ?? (s_Instance = new DefaultPaletteHeaderElementLayouter());
        }

        /// <summary>
        /// Returns the rectangles for the components of the header (caption, control)
        /// </summary>
        /// <param name="targetRectangles">Pre-initialized array of rectangles (empty rectangles).
        /// Must contain at least three rectangles.</param>
        /// <param name="stringSize">Returns the length in pixels of the string that has been painted with the passed font.</param>
        /// <param name="properties">The <see cref="IPaletteHeaderLayoutProperties"/> to layout the header with.</param>
        public virtual void LayoutHeader(ref Rectangle[] targetRectangles, ref int stringSize, IPaletteHeaderLayoutProperties properties)
        {
            // Dimensions are rebuilt on each call so a changed scale factor takes effect at once.
            m_PaletteDimensionsScaled = new PaletteDimensionsScaled(properties.ScaleFactor);

            Caption = properties.Caption;
            CaptionFont = properties.CaptionFont;
            m_CreateGraphics = properties.CreateGraphics;
            m_HeaderHeight = properties.HeaderHeight;
            m_HeaderWidth = properties.HeaderWidth;
            m_Collapsible = properties.Collapsible;
            m_IconSize = properties.IconSize;

            // A null array is replaced, but a passed array must already hold at least three
            // elements or the indexed writes below throw.
            if (targetRectangles == null)
            {
                targetRectangles = new Rectangle[3];
                for (int i = 0; i < 3; i++)
                {
                    targetRectangles[i] = Rectangle.Empty;
                }
            }
            // Order matters: the icon is placed after the arrow and the caption after the icon,
            // each reading the cache of the one before.
            targetRectangles[0] = ArrowRectangle;
            targetRectangles[1] = IconRectangle;
            targetRectangles[2] = CaptionRectangle;
            stringSize = targetRectangles[2].Width;
            // Clears the caches so the next call, possibly with other properties, starts from
            // fresh values.
            DeleteCaches();
        }

        /// <summary>
        /// Updates the bounds of a caller defined extra element.
        /// </summary>
        public virtual void UpdateExtraElementBounds(Rectangle[] itemRectangles, UIElement extraElement, int headerHeight, int headerWidth, Point textLocation, float hostElementScaleFactor)
        {
            // Index 2 is the caption rectangle; the extra element is placed right after it.
            Point currentItemLocation = itemRectangles[2].Location;
            Size currentItemSize = itemRectangles[2].Size;
            PaletteDimensionsScaled dimensions = new PaletteDimensionsScaled(hostElementScaleFactor);

            currentItemLocation.X += currentItemSize.Width;
            if (extraElement != null)
            {
                currentItemLocation.X += dimensions.ExtraControlMargin;
                // Elements taller than the header are pinned to the top instead of getting a
                // negative y.
                currentItemLocation.Y = (extraElement.Height < headerHeight) ? (headerHeight - extraElement.Height) / 2 : 0;
                extraElement.Location = currentItemLocation;
                if (textLocation.IsEmpty == false)
                {
                    // Moves the element left by the caption text offset so it lines up with where
                    // the text is actually drawn.
                    extraElement.Location = new Point(extraElement.Location.X - textLocation.X, extraElement.Location.Y);
                }
            }
        }

        /// <summary>
        /// Deletes the cached variables.
        /// </summary>
        protected void DeleteCaches()
        {
            m_ArrowRectangleCache = Rectangle.Empty;
            m_IconRectangleCache = Rectangle.Empty;
            m_CaptionRectangleCache = Rectangle.Empty;
        }

        /// <summary>
        ///  Calculate the right border of the arrow rectangle.
        /// </summary>
        protected virtual int GetRightArrowBorder(Rectangle arrowRectangle, PaletteDimensionsScaled dimensionsScaled)
        {
            // Same spacing rule as the icon x, plus one pixel.
            return arrowRectangle.Right + arrowRectangle.Left + 1; 
        }

        /// <summary>
        /// Returns the rectangles for the components of the header (caption, control).
        /// Derived classes may overwrite this to insert additional headers, e.g. custom ones.
        /// </summary>
        protected virtual int GetStringSize(Rectangle[] itemRectangles, PaletteDimensionsScaled dimensions, int headerHeight, Point nextItemLocation, string caption, Font captionFont, Graphics graphics, int headerWidth, UIElement extraElement, UIElement floatElement, Point captionTextLocation, float hostElementScaleFactor)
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
                // Calculate what size the caption would have if it was drawn without a line break.
                SizeF calculatedStringSize = graphics.MeasureString(caption, boldCaptionFont, nextItemLocation, stringFormat);
                stringSize = (int)(calculatedStringSize.Width);
                nextItemLocation.Y = (int)(((float)headerHeight - calculatedStringSize.Height) / 2);

                // Calculate how much space is available between optional icon and extra element/float element.
                int spaceBetweenNameAndExtraElement = headerWidth - nextItemLocation.X;
                if (extraElement != null)
                {
                    if (floatElement != null)
                    {
                        // With a float element present the trailing gap and arrow margin are taken
                        // off once below, not here.
                        spaceBetweenNameAndExtraElement -= extraElement.Width + dimensions.ExtraControlMargin;
                    }
                    else
                    {
                        spaceBetweenNameAndExtraElement -= (extraElement.Width + dimensions.ExtraControlMargin + dimensions.SizeAfterText + dimensions.ExpandArrowLeftMargin);
                    }
                }
                if (floatElement != null)
                {
                    spaceBetweenNameAndExtraElement -= floatElement.Width + dimensions.ExtraControlMargin + dimensions.FloatControlRightMargin + dimensions.SizeAfterText;
                }

                // If the elements alone exceed the header the caption still keeps a minimum width
                // rather than going negative.
                if (spaceBetweenNameAndExtraElement < 0)
                {
                    calculatedStringSize.Width = dimensions.MinimumCaptionWidth;
                }
                else if (spaceBetweenNameAndExtraElement < calculatedStringSize.Width)
                {
                    calculatedStringSize.Width = spaceBetweenNameAndExtraElement;
                }

                // Widths are rounded up so text is not cut by a pixel; SizeAfterText adds the
                // trailing gap.
                Size captionSize = new Size((int)Math.Ceiling(calculatedStringSize.Width + dimensions.SizeAfterText),
                    (int)Math.Ceiling(calculatedStringSize.Height));

                // Here the default header will be left
                nextItemLocation.X += captionTextLocation.X;

                itemRectangles[2] = new Rectangle(nextItemLocation, captionSize);
                nextItemLocation.X += captionSize.Width;

                // The using block disposes only the font, so the format is disposed here.
                stringFormat.Dispose();
            }
            return stringSize;
        }
    }
}
