// Stands in for the host framework's Siemens.Automation.UI.Theming class Theme, as the PLC languages name it: the fonts of a theme.
namespace Siemens.Automation.UI.Theming
{
    public class Theme
    {
        public ThemeFont Font { get; } = new ThemeFont();

        /// <summary>The colours of the theme.</summary>
        public ThemeColor Color => new ThemeColor(this);

        /// <summary>Pens and brushes of the theme's colours.</summary>
        public ThemePen Pen => new ThemePen(Color);

        public ThemeBrush Brush => new ThemeBrush(Color);
    }
}
