namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    /// <summary>
    /// The unscaled dimensions (in logical pixels at 96 dpi) of the palette headers, in one central place;
    /// PaletteDimensionsScaled scales them for the host or the display.
    /// </summary>
    public class PaletteDimensions
    {
        private PaletteDimensions()
        {
        }

        /// <summary>
        /// The one set of dimensions all palettes share.
        /// </summary>
        public static PaletteDimensions Instance { get; } = new PaletteDimensions();

        public int NonCollapsiblePaletteHeaderTextMargin => 4;

        public int NonCollapsibleWithoutIconPaletteHeaderTextMargin => 2;

        public int ExpandArrowTopBottomMargin => 5;

        public int ExpandArrowLeftMargin => 4;

        public int ExtraControlMargin => 2;

        public int FloatControlRightMargin => 4;

        public System.Drawing.Size ExpandArrowSize => new System.Drawing.Size(9, 9);

        /// <summary>
        /// Not quadratic: with rotated palettes the arrow lies on its side.
        /// </summary>
        public System.Drawing.Size NXExpandArrowSize => new System.Drawing.Size(9, 5);

        public int DefaultHeaderHeight => 21;

        public int DefaultContainerHeight => 100;

        public int DefaultWidth => 200;

        public int StatusIconMargin => 4;

        public int StstusIconMarginWithoutArrow => 2;

        public int MinimumCaptionWidth => 10;

        public int SizeAfterText => 0;

        public int ArrowAlignmentToText => 4;

        /// <summary>
        /// Interval (ms) of the palette header's timer.
        /// </summary>
        public int PaletteHeaderInterval => 500;

        public int TwoPixelOffset => 2;

        public int ControlWidthOffset => 16;

        public System.Drawing.Size IconSize => new System.Drawing.Size(16, 16);

        public int HorizontalLineWidth => 4;

        public int PaletteHeaderVerticalLinePos => 2;

        public int DistanceBtnVerticalLines => 3;

        public int VerticalLineWidth => 1;

        public int NXExpandArrowLeftMargin => 4;

        public int NXCaptionLeftMargin => 4;

        public int FocusRectXOffset => 1;

        public int FocusRectYOffset => 1;

        public int FocusRectWidthOffset => 2;

        public int FocusRectHeightOffset => 2;

        public int NXVerticalLineHeightOffset => 4;

        public int NXArrowHeight => 5;

        public int NXArrowWidth => 9;

        /// <summary>
        /// More precise than DefaultHeaderHeight for vertical palettes.
        /// </summary>
        public int DefaultVerticalHeight => 22;

        public int DefaultVerticalHeaderWidth => 22;

        /// <summary>
        /// The height of the upper part of a header: 11/21 of the control's height, e.g. 42 gives 22.
        /// </summary>
        public int TopRectHeight(int controlHeight)
        {
            if (controlHeight > (int.MaxValue / 11))
            {
                return int.MaxValue;
            }
            return 11 * controlHeight / 21;
        }
    }
}
