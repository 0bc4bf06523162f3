// Stands in for the host framework's Siemens.Automation.UI.Theming class ThemeManager, as the PLC languages name it:
// the theme in use (fonts, colours, text offsets), one for the program (Instance).
namespace Siemens.Automation.UI.Theming
{
    public class ThemeManager
    {
        public static ThemeManager Instance { get; } = new ThemeManager();

        public Theme DefaultTheme { get; } = new Theme();

        public ThemeMatrices ThemeMatrices { get; } = new ThemeMatrices();

        public ThemeColor ThemeColor => new ThemeColor(DefaultTheme);

        /// <summary>The theme in use.</summary>
        public Theme GetTheme() => DefaultTheme;
    }
}
