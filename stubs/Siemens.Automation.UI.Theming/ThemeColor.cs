// Stands in for the host framework's Siemens.Automation.UI.Theming colours of a theme, and the theme they belong to.
namespace Siemens.Automation.UI.Theming
{
    public class ThemeColor
    {
        public ThemeColor(Theme theme)
        {
            Theme = theme;
        }

        public Theme Theme { get; }

        /// <summary>The dark background of a dialog's button bar.</summary>
        public System.Drawing.Color DialogDark => System.Drawing.SystemColors.ControlDark;

        /// <summary>The background of a list's header.</summary>
        public System.Drawing.Color ExListHeader => System.Drawing.SystemColors.Control;

        /// <summary>The colour of a link's text.</summary>
        public System.Drawing.Color HyperLink => System.Drawing.SystemColors.HotTrack;

        /// <summary>The colour of a button's background.</summary>
        public System.Drawing.Color Btn => System.Drawing.SystemColors.Control;

        /// <summary>The colour of dark blue marks.</summary>
        public System.Drawing.Color DarkBlue => System.Drawing.SystemColors.HotTrack;

        /// <summary>The colour of a dialog's background.</summary>
        public System.Drawing.Color Dialog => System.Drawing.SystemColors.Control;

        /// <summary>The colour of an editor's background.</summary>
        public System.Drawing.Color EditorBackground => System.Drawing.SystemColors.Window;

        /// <summary>The colour of error text.</summary>
        public System.Drawing.Color Error => System.Drawing.Color.Red;

        /// <summary>The colour of the focus mark.</summary>
        public System.Drawing.Color Focus => System.Drawing.SystemColors.Highlight;

        /// <summary>The colour of text.</summary>
        public System.Drawing.Color Font => System.Drawing.SystemColors.ControlText;

        /// <summary>The colour of a comment's text in a task card.</summary>
        public System.Drawing.Color FontTCComment => System.Drawing.SystemColors.GrayText;

        /// <summary>The colour of warning text.</summary>
        public System.Drawing.Color FontWarning => System.Drawing.Color.DarkOrange;

        /// <summary>The colour of a grid's body.</summary>
        public System.Drawing.Color GridBody => System.Drawing.SystemColors.Window;

        /// <summary>The colour of a grid cell with a wrong input.</summary>
        public System.Drawing.Color GridErrorInput => System.Drawing.Color.MistyRose;

        /// <summary>The colour of a palette's header.</summary>
        public System.Drawing.Color PaletteHeader => System.Drawing.SystemColors.Control;

        /// <summary>The colour of a palette's title.</summary>
        public System.Drawing.Color PaletteTitle => System.Drawing.SystemColors.ControlText;

        /// <summary>The colour of a palette's title under the mouse.</summary>
        public System.Drawing.Color PaletteTitleOver => System.Drawing.SystemColors.HotTrack;

        /// <summary>The colour of a read-only area.</summary>
        public System.Drawing.Color Ro => System.Drawing.SystemColors.Control;

        /// <summary>The colour of a rollout's warning text.</summary>
        public System.Drawing.Color RolloutWarning => System.Drawing.Color.DarkOrange;

        /// <summary>The colour of a selection.</summary>
        public System.Drawing.Color Selection => System.Drawing.SystemColors.Highlight;

        /// <summary>The colour of a selection under the mouse.</summary>
        public System.Drawing.Color SelectionHov => System.Drawing.SystemColors.GradientActiveCaption;

        /// <summary>The colour of an inactive selection.</summary>
        public System.Drawing.Color SelectionInActive => System.Drawing.SystemColors.InactiveCaption;

        /// <summary>The colour of a local toolbar.</summary>
        public System.Drawing.Color TBLocal => System.Drawing.SystemColors.Control;

        /// <summary>The colour of a task card's background.</summary>
        public System.Drawing.Color TCBG => System.Drawing.SystemColors.Window;

        /// <summary>The colour of white.</summary>
        public System.Drawing.Color White => System.Drawing.Color.White;

        /// <summary>The colour of highlights.</summary>
        public System.Drawing.Color Highlight => System.Drawing.SystemColors.Highlight;

        /// <summary>The colour of inactive text.</summary>
        public System.Drawing.Color Inactive => System.Drawing.SystemColors.InactiveCaptionText;

        /// <summary>The colour of the dark line of a separator.</summary>
        public System.Drawing.Color SeparatorDark => System.Drawing.SystemColors.ControlDark;

        /// <summary>The colour of the light line of a separator.</summary>
        public System.Drawing.Color SeparatorLight => System.Drawing.SystemColors.ControlLightLight;

        /// <summary>The background of the project navigator (as the safety editor's leaf tree takes it).</summary>
        public System.Drawing.Color Navigator => System.Drawing.SystemColors.Window;

        /// <summary>The background of a property view.</summary>
        public System.Drawing.Color PVBG => System.Drawing.SystemColors.Control;

        /// <summary>The background of an input whose value the rollout marks as an error.</summary>
        public System.Drawing.Color RolloutErrorInput => System.Drawing.Color.MistyRose;

        /// <summary>The border colour of a tab.</summary>
        public System.Drawing.Color TabBorder => System.Drawing.SystemColors.ControlDark;

        public System.Drawing.Color TabActive => System.Drawing.SystemColors.ActiveCaption;

        /// <summary>The frame colour of an inactive tool bar button.</summary>
        public System.Drawing.Color TBButtonFrameInactive => System.Drawing.SystemColors.Control;
    }
}
