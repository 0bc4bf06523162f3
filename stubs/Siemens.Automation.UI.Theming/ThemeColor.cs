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

        /// <summary>The colour of ordinary text.</summary>
        public System.Drawing.Color Font => System.Drawing.SystemColors.ControlText;

        /// <summary>The colour of a text that tells of an error.</summary>
        public System.Drawing.Color Error => System.Drawing.Color.Red;

        /// <summary>The background of a grid's body.</summary>
        public System.Drawing.Color GridBody => System.Drawing.SystemColors.Window;

        /// <summary>The background of a grid cell whose input is invalid.</summary>
        public System.Drawing.Color GridErrorInput => System.Drawing.Color.MistyRose;

        /// <summary>The colour of a warning's rollout.</summary>
        public System.Drawing.Color RolloutWarning => System.Drawing.Color.DarkOrange;
    }
}
