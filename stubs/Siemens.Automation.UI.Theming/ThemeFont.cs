// Stands in for the host framework's fonts of a theme (Siemens.Automation.UI.Theming): the default one is the system's.
namespace Siemens.Automation.UI.Theming
{
    public class ThemeFont
    {
        public System.Drawing.Font Default { get; } = System.Drawing.SystemFonts.DefaultFont;

        /// <summary>The font of a dialog's first-level headline: the default one, bold and larger.</summary>
        public System.Drawing.Font DialogHeadlineLV1 { get; } = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, System.Drawing.SystemFonts.DefaultFont.Size + 2f, System.Drawing.FontStyle.Bold);

        /// <summary>The font of a dialog's text.</summary>
        public System.Drawing.Font DialogText { get; } = System.Drawing.SystemFonts.DefaultFont;

        /// <summary>The font of a link: the default one, underlined.</summary>
        public System.Drawing.Font HyperLink { get; } = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Underline);
    }
}
