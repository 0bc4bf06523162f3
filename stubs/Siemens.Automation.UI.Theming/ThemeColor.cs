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
    }
}
