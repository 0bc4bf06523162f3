namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Dpi;

    /// <summary>
    /// Stores all dimension specific id's in central
    /// place.
    /// </summary>
    public class PaletteDimensionsScaled
    {
        /// <summary>
        /// A factor within 0.01 of 1 means the host does not scale, and display DPI scaling is used
        /// instead.
        /// </summary>
        public PaletteDimensionsScaled(float hostElementScaleFactor)
        {
            HostElementScaleFactor = hostElementScaleFactor;
        }

        /// <summary>
        /// Distance between Buttons
        /// </summary>
        public int CollapsiblePaletteHeaderTextMargin => Scale(PaletteDimensions.NonCollapsiblePaletteHeaderTextMargin);

        /// <summary>
        /// Distance between Buttons
        /// </summary>
        public int NonCollapsiblePaletteHeaderTextMargin => Scale(PaletteDimensions.NonCollapsiblePaletteHeaderTextMargin);

        /// <summary>
        /// Distance between Arrow and Caption
        /// </summary>
        public int ExpandArrowTopBottomMargin => Scale(PaletteDimensions.ExpandArrowTopBottomMargin);

        public int ExpandArrowLeftMargin => Scale(PaletteDimensions.ExpandArrowLeftMargin);

        public int ExtraControlMargin => Scale(PaletteDimensions.ExtraControlMargin);

        public int FloatControlRightMargin => Scale(PaletteDimensions.FloatControlRightMargin);

        public System.Drawing.Size ExpandArrowSize => new System.Drawing.Size(Scale(PaletteDimensions.ExpandArrowSize.Width), Scale(PaletteDimensions.ExpandArrowSize.Height));

        /// <summary>
        /// NX - Size of the little arrow used for expanding currently collapsed
        /// fields. Not quadratic, when, for example, shown with rotated palettes.
        /// </summary>
        public System.Drawing.Size NXExpandArrowSize => new System.Drawing.Size(Scale(PaletteDimensions.NXExpandArrowSize.Width), Scale(PaletteDimensions.NXExpandArrowSize.Height));

        public int DefaultHeaderHeight => Scale(PaletteDimensions.DefaultHeaderHeight);

        public int DefaultContainerHeight => Scale(PaletteDimensions.DefaultContainerHeight);

        public int DefaultWidth => Scale(PaletteDimensions.DefaultWidth);

        public int StatusIconMargin => Scale(PaletteDimensions.StatusIconMargin);

        public int MinimumCaptionWidth => Scale(PaletteDimensions.MinimumCaptionWidth);

        /// <summary>
        /// Constructs a width of 0 when collapsing the palette
        /// </summary>
        public int SizeAfterText => Scale(PaletteDimensions.SizeAfterText);

        /// <summary>
        /// Distance between arrow and caption text, on X-Axis when text is displayed horizontally
        /// </summary>
        public int ArrowAlignmentToText => Scale(PaletteDimensions.ArrowAlignmentToText);

        /// <summary>
        /// Offset between horizontal text direction and vertical text direction
        /// </summary>
        public int PaletteHeaderInterval => Scale(PaletteDimensions.PaletteHeaderInterval);

        /// <summary>
        /// General offset of two pixels
        /// </summary>
        public int TwoPixelOffset => Scale(PaletteDimensions.TwoPixelOffset);

        /// <summary>
        /// Width of pin
        /// </summary>
        public int ControlWidthOffset => Scale(PaletteDimensions.ControlWidthOffset);

        /// <summary>
        /// when palette is rotated: 16
        /// Size of icon on palette headers
        /// </summary>
        public System.Drawing.Size IconSize => new System.Drawing.Size(Scale(PaletteDimensions.IconSize.Width), Scale(PaletteDimensions.IconSize.Height));

        /// <summary>
        /// when rotated: 4
        /// Width of lines drawed on palette header (not the vertical ones)
        /// </summary>
        public int HorizontalLineWidth => Scale(PaletteDimensions.HorizontalLineWidth);

        /// <summary>
        /// Position of vertical line on palette header (left or top)
        /// </summary>
        public int PaletteHeaderVerticalLinePos => Scale(PaletteDimensions.PaletteHeaderVerticalLinePos);

        /// <summary>
        /// Distance between vertical lines on palette header (between right/bottom and left/top)
        /// </summary>
        public int DistanceBtnVerticalLines => Scale(PaletteDimensions.DistanceBtnVerticalLines);

        /// <summary>
        /// Width of vertical lines on palette header
        /// </summary>
        public int VerticalLineWidth => Scale(PaletteDimensions.VerticalLineWidth);

        /// <summary>
        /// when rotated: 
        /// Offset between the arrows and the icons
        /// </summary>
        public int NXExpandArrowLeftMargin => Scale(PaletteDimensions.NXExpandArrowLeftMargin);

        /// <summary>
        /// when rotated: 
        /// Offset between the arrows and the title textes
        /// </summary>
        public int NXCaptionLeftMargin => Scale(PaletteDimensions.NXCaptionLeftMargin);

        /// <summary>
        /// Offset for X-Coordinate to draw special focus (rectangle top left corner)
        /// </summary>
        public int FocusRectXOffset => Scale(PaletteDimensions.FocusRectXOffset);

        /// <summary>
        /// offset from y-Coordinate to draw special focus (rectangle top left corner)
        /// </summary>
        public int FocusRectYOffset => Scale(PaletteDimensions.FocusRectYOffset);

        /// <summary>
        /// Width of special focus rectangle
        /// </summary>
        public int FocusRectWidthOffset => Scale(PaletteDimensions.FocusRectWidthOffset);

        /// <summary>
        /// Height of special focus rectangle
        /// </summary>
        public int FocusRectHeightOffset => Scale(PaletteDimensions.FocusRectHeightOffset);

        /// <summary>
        /// Offset of the vertical lines on the palette header
        /// </summary>
        public int NXVerticalLineHeightOffset => Scale(PaletteDimensions.NXVerticalLineHeightOffset);

        /// <summary>
        /// Arrow height
        /// </summary>
        public int NXArrowHeight => Scale(PaletteDimensions.NXArrowHeight);

        /// <summary>
        /// Arrow width
        /// </summary>
        public int NXArrowWidth => Scale(PaletteDimensions.NXArrowWidth);

        public int NonCollapsibleWithoutIconPaletteHeaderTextMargin => Scale(PaletteDimensions.NonCollapsibleWithoutIconPaletteHeaderTextMargin);

        public int StstusIconMarginWithoutArrow => Scale(PaletteDimensions.StstusIconMarginWithoutArrow);

        /// <summary>
        /// Stores more precise height of DefaultHeaderHeight=21.
        /// </summary>
        public int DefaultVerticalHeight => Scale(PaletteDimensions.DefaultVerticalHeight);

        /// <summary>
        /// Stores more precise height of DefaultHeaderHeight=21.
        /// </summary>
        public int DefaultVerticalHeaderWidth => Scale(PaletteDimensions.DefaultVerticalHeaderWidth);

        private PaletteDimensions PaletteDimensions
        {
            // All values come from one shared set of unscaled dimensions.
            get { return PaletteDimensions.Instance; }
        }

        internal float HostElementScaleFactor { get; set; }

        /// <summary>
        /// Scales a control height to 11/21 of itself, e.g. 42 gives 11 * 42 / 21 = 22.
        /// </summary>
        public int TopRectHeight(int controlHeight)
        {
            controlHeight = Scale(controlHeight);
            // Guards the multiplication by 11 against int overflow by returning int.MaxValue
            // instead.
            if (controlHeight > (int.MaxValue / 11))
            {
                return int.MaxValue;
            }
            return 11 * controlHeight / 21;
        }

        /// <summary>
        /// The host factor and the DPI helper are never applied together here: one or the other.
        /// </summary>
        private int Scale(int value)
        {
            if (System.Math.Abs(HostElementScaleFactor - 1f) > 0.01f)
            {
                // Rounds to the nearest pixel, e.g. 9 at factor 1.25 gives 11.25 and so 11.
                return (int)System.Math.Round(value * HostElementScaleFactor);
            }

            return DpiAwarenessHelper.GetScaledValue(value);
        }
    }
}
