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
        /// <summary>The font of a palette's title: the default one, bold.</summary>
        public System.Drawing.Font PaletteTitle { get; } = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);

        /// <summary>The font of a property view's headline: the default one, bold.</summary>
        public System.Drawing.Font PVHeadline { get; } = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);

        /// <summary>The font of a message's core text.</summary>
        public System.Drawing.Font MsgCore { get; } = System.Drawing.SystemFonts.DefaultFont;

        public System.Drawing.Font HyperLink { get; } = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Underline);

        /// <summary>The font of a property view's first-level headline (as the safety editor's leaves name it): the default one, bold and larger.</summary>
        public System.Drawing.Font PVCHeadlineLV1 { get; } = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, System.Drawing.SystemFonts.DefaultFont.Size + 2f, System.Drawing.FontStyle.Bold);
    }
}
