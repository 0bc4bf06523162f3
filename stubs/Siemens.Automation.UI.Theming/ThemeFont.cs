// Stands in for the host framework's fonts of a theme (Siemens.Automation.UI.Theming): the default one is the system's.
namespace Siemens.Automation.UI.Theming
{
    public class ThemeFont
    {
        public System.Drawing.Font Default { get; } = System.Drawing.SystemFonts.DefaultFont;
    }
}
