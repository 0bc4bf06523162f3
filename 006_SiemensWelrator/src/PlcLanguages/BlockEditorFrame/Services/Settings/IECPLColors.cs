/*
 * Holds the block editors' shared drawing colors as public static read-only Color values. Some are
 * literal ARGB or named System.Drawing colors, and others are read from ThemeManager's default
 * theme when the class is first initialized. A few fields are built from fields declared earlier
 * in the class, so they depend on C# initializing static fields in textual order. Consumers read
 * the values directly; nothing here can be reassigned after initialization.
 */
using System.Drawing;
using Siemens.Automation.UI.Theming;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings {
    /// <summary>
    /// Defines the colors for editor-independent elements
    /// </summary>
    public static class IECPLColors {

        /// <summary>
        /// Brush for the FLG chart selection when the editor window is not active
        /// </summary>
        public static readonly Color InactiveFLGSelectionBrush = Color.FromArgb(136, 143, 158);

        /// <summary>
        /// Color.Gray is a named known color, and Color equality compares the name as well as the
        /// channels. So it is not == to a FromArgb value with the same ARGB; compare ToArgb()
        /// results when channel equality is what matters.
        /// </summary>
        public static readonly Color InitializedValueBrush = Color.Gray;

        /// <summary>
        /// Theme colors are read only once, during static initialization, and are never re-read
        /// afterwards. If ThemeManager.Instance or DefaultTheme fails here, every access to the
        /// class throws TypeInitializationException, including access to the literal colors.
        /// </summary>
        public static readonly Color ErrorBrush = ThemeManager.Instance.DefaultTheme.Color.Error;

        public static readonly Color HighlightBrush = ThemeManager.Instance.DefaultTheme.Color.SelectionHov;

        /// <summary>
        /// The three-argument FromArgb yields an opaque color with alpha 255.
        /// BoxHeaderBrushExpanderbar below has the same channels but is a separate field, so
        /// changing one leaves the other as it is.
        /// </summary>
        public static readonly Color BoxHeaderBrush = Color.FromArgb(202, 204, 217);

        public static readonly Color BooleanWirePen = Color.Black;

        public static readonly Color BackBrush = Color.White;

        public static readonly Color SelectionBrush = ThemeManager.Instance.DefaultTheme.Color.Selection;

        public static readonly Color ForeBrush = ThemeManager.Instance.DefaultTheme.Color.Font;

        public static readonly Color BoxBackBrush = Color.FromArgb(223, 224, 232);

        public static readonly Color NonBooleanWirePen = Color.FromArgb(255, 164, 0);

        public static readonly Color HiddenFormalNameBrush = Color.FromArgb(158, 158, 158);

        public static readonly Color BoxHeaderBrushExpanderbar = Color.FromArgb(202, 204, 217);

        public static readonly Color CommentBoxBorderPen = Color.FromArgb(189, 195, 233);

        public static readonly Color CommentBoxForegroundBrush = Color.FromArgb(26, 26, 112);

        public static readonly Color CommentBoxExpanderBrush = Color.FromArgb(220, 223, 243);

        public static readonly Color CommentBoxChevronBrush = Color.FromArgb(26, 26, 112);

        public static readonly Color CommentBoxBackgroundBrush = Color.FromArgb(232, 234, 247);

        public static readonly Color MarkBrush = Color.FromArgb(218, 233, 254);

        public static readonly Color MarkFrameBrush = Color.FromArgb(119, 136, 153);

        public static readonly Color MarkHighlightBrush = Color.FromArgb(0, 255, 0);

        public static readonly Color MarkHighlightFrameBrush = Color.FromArgb(0, 0, 0);

        public static readonly Color UserNotificationIndicatorBrush = Color.FromArgb(255, 164, 0);

        public static readonly Color BackcolorOfCombobox = Color.FromArgb(240, 240, 240);

        /// <summary>
        /// Comes from the theme's White, while BackBrush and similar fields use the named
        /// Color.White. The two come from different sources and do not compare equal by name.
        /// </summary>
        public static readonly Color SelectionFrontPen = ThemeManager.Instance.DefaultTheme.Color.White;

        public static readonly Color OperandBrushFrame = Color.FromArgb(204, 204, 204);

        public static readonly Color OperandBrush = ThemeManager.Instance.DefaultTheme.Color.Font;

        public static readonly Color OperandCommentColor = Color.FromArgb(103, 6, 103);

        public static readonly Color OnlineUnknownPen = Color.FromArgb(169, 169, 169);

        public static readonly Color OnlineStringBackGroundBrush = Color.FromArgb(211, 211, 211);

        public static readonly Color OnlineActivePen = Color.FromArgb(0, 255, 0);

        /// <summary>
        /// The four-argument FromArgb takes alpha first. 81 of 255 is about 32% opacity over the
        /// same channels as OnlineActivePen (0, 255, 0), which gives a partly transparent copy of
        /// it.
        /// </summary>
        public static readonly Color OnlineActivePenAged = Color.FromArgb(81, 0, 255, 0);

        public static readonly Color OnlineErrorPen = ThemeManager.Instance.DefaultTheme.Color.Error;

        /// <summary>
        /// Keeps the RGB of OnlineErrorPen and sets alpha to 81. This works only because
        /// OnlineErrorPen is declared above: moving this line higher would read an uninitialized
        /// default Color instead of the theme's error color.
        /// </summary>
        public static readonly Color OnlineErrorPenAged = Color.FromArgb(81, OnlineErrorPen);

        public static readonly Color OnlineInactivePen = Color.FromArgb(0, 0, 255);

        /// <summary>
        /// Unlike the other aged pens, this is an opaque color of its own, not an alpha-reduced
        /// copy of OnlineInactivePen.
        /// </summary>
        public static readonly Color OnlineInactivePenAged = Color.FromArgb(108, 128, 255);

        public static readonly Color DebugValueColor = Color.Black;

        public static readonly Color DebugValueColorAged = Color.FromArgb(160, 160, 160);

        public static readonly Color OperandExtenderBrush = Color.FromArgb(0, 153, 153);

        public static readonly Color MovingWirePen = Color.FromArgb(70, 130, 180);

        public static readonly Color ComparisonElementBrush = Color.FromArgb(204, 204, 255);

        public static readonly Color GhostNetworks = Color.FromArgb(211, 211, 211);

        public static readonly Color ComparisonLineBrush = Color.FromArgb(230, 230, 230);

        /// <summary>
        /// Alpha 96 of 255 is about 38% opacity, so whatever is painted underneath shows through.
        /// </summary>
        public static readonly Color STXEditorAssociatedItemsBrush = Color.FromArgb(96, 192, 192, 192);

        public static readonly Color STXEditorLineNrAreaBkgndBrush = Color.FromArgb(245, 245, 245);

        public static readonly Color STXEditorLineNr = Color.Blue;

        /// <summary>
        /// Alpha 192 of 255 is about 75% opacity, a lighter overlay than a fully opaque fill.
        /// </summary>
        public static readonly Color STXEditorLineNrAreaFocusBrush = Color.FromArgb(192, 195, 230, 252);

        public static readonly Color STXEditorReadonlyAreaBkgndBrush = ThemeManager.Instance.DefaultTheme.Color.Ro;

        public static readonly Color STXEditorBorderColor = Color.FromArgb(220, 220, 220);

        public static readonly Color BackColor = Color.White;

        /// <summary>
        /// Alpha 32 is about 13% opacity, so this tints the area behind the text rather than
        /// covering it.
        /// </summary>
        public static readonly Color STXErrorBackBrush = Color.FromArgb(32, 255, 0, 0);

        public static readonly Color STXEditorWarningBackBrush = Color.FromArgb(255, 230, 160);

        public static readonly Color SelectionFrontColor = ThemeManager.Instance.DefaultTheme.Color.White;

        public static readonly Color STXEditorCurrentLineBrush = Color.FromArgb(239, 255, 255);

        public static readonly Color STXEditorInactiveTextColor = ThemeManager.Instance.DefaultTheme.Color.Font;

        public static readonly Color InactiveSelectionBrush = ThemeManager.Instance.DefaultTheme.Color.SelectionInActive;

        #region LanguageStyles
        public static readonly Color LightYellow = Color.FromArgb(255, 255, 224);

        public static readonly Color Goldenrod = Color.FromArgb(218, 165, 32);

        public static readonly Color STXLineCommentForeBrush = Color.FromArgb(0, 128, 0);

        /// <summary>
        /// Uses the same alpha-32 tint as STXCommentBlockBackBrush, and its foreground also matches
        /// STXCommentBlockForeBrush. These are independent fields, so editing one pair does not
        /// change the other.
        /// </summary>
        public static readonly Color STXLineCommentBackBrush = Color.FromArgb(32, 0, 255, 0);

        public static readonly Color STXLabelTargetForeBrush = Color.Black;

        public static readonly Color STXLabelTargetBackBrush = Color.White;

        public static readonly Color STXCommentBlockForeBrush = Color.FromArgb(0, 128, 0);

        public static readonly Color STXCommentBlockBackBrush = Color.FromArgb(32, 0, 255, 0);

        public static readonly Color ConstantForeBrush = ThemeManager.Instance.DefaultTheme.Color.FontTCComment;

        public static readonly Color STXConstantBackBrush = Color.White;

        public static readonly Color STXEditorDirtyLineBrush = Color.FromArgb(230, 255, 230);

        public static readonly Color STXAbsoluteOperandForeBrush = Color.Black;

        public static readonly Color STXAbsoluteOperandBackBrush = Color.White;

        public static readonly Color STXLanguageOperationForeBrush = Color.FromArgb(0, 0, 255);

        public static readonly Color STXLanguageOperationBackBrush = Color.White;

        public static readonly Color STXFormalForeBrush = Color.Black;

        public static readonly Color STXSKZBackBrush = Color.White;

        public static readonly Color STXSKZForeBrush = Color.Black;

        public static readonly Color STXErrorForeBrush = Color.FromArgb(255, 37, 87);

        /// <summary>
        /// Same theme source as HighlightBrush, but read separately during initialization rather
        /// than copied from that field.
        /// </summary>
        public static readonly Color HoverColor = ThemeManager.Instance.DefaultTheme.Color.SelectionHov;
        #endregion

        public static readonly Color STXOnlnHeaderForeBrush = Color.Black;

        public static readonly Color STXOnlnHeaderBackBrush = Color.White;

        public static readonly Color STXOnlnValueForeColor = Color.Black;

        public static readonly Color STXOnlnValueBackBrush = Color.FromArgb(240, 240, 240);

        public static readonly Color STXOnlnValueBoolTBackBrush = Color.FromArgb(198, 255, 214);

        public static readonly Color STXOnlnValueBoolFBackBrush = Color.FromArgb(214, 214, 255);

        public static readonly Color STXOnlnValueOldForeColor = Color.Gray;

        public static readonly Color XREFComboboxBackColor = ThemeManager.Instance.DefaultTheme.Color.White;

        public static readonly Color XREFBackcolorDialogToolbar = ThemeManager.Instance.DefaultTheme.Color.TBLocal;

        public static readonly Color XREFBackcolorDialog = ThemeManager.Instance.DefaultTheme.Color.DialogDark;

        public static readonly Color Chevron = ThemeManager.Instance.DefaultTheme.Color.DarkBlue;

        public static readonly Color NetworkComment = Color.FromArgb(88, 88, 88);

        public static readonly Color NetworkHeader = ThemeManager.Instance.DefaultTheme.Color.PaletteHeader;

        public static readonly Color NetworkCommentBackground = Color.White;

        public static readonly Color NetworkPasteLine = Color.FromArgb(0, 255, 0);

        /// <summary>
        /// The two-argument FromArgb keeps the RGB of the theme's SelectionHov and sets alpha 128,
        /// about 50% opacity. It reads the theme again instead of deriving from HoverColor.
        /// </summary>
        public static readonly Color Hover = Color.FromArgb(128, ThemeManager.Instance.DefaultTheme.Color.SelectionHov);

        public static readonly Color SelectionBorder = ThemeManager.Instance.DefaultTheme.Color.Selection;

        /// <summary>
        /// The failsafe fields that follow copy BoxBackBrush and FailsafeBoxHeaderBrush. Both are
        /// declared before them, so textual-order initialization gives the copies their real values
        /// rather than a default Color.
        /// </summary>
        public static readonly Color FavouritesBackground = ThemeManager.Instance.DefaultTheme.Color.TCBG;
        /// <summary>
        /// Failsafe box header brush used instead of boxheaderbrush.
        /// </summary>
        public static readonly Color FailsafeBoxHeaderBrush = Color.FromArgb(255, 255, 76);
        /// <summary>
        /// Failsafe box back brush used instead of boxbackbrush.
        /// </summary>
        public static readonly Color FailsafeBoxBackBrush = BoxBackBrush;
        /// <summary>
        /// Failsafe constant back brush used instead of STXconstantbackbrush.
        /// </summary>
        public static readonly Color FailsafeConstantBackbrush = FailsafeBoxHeaderBrush;
        /// <summary>
        /// Form background color that is displayed while a window is inactive.
        /// </summary>
        public static readonly Color FadingFormBackColor = Color.FromArgb(217, 217, 217);
    }
}
