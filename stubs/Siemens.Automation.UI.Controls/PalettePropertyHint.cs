// Stands in for the host framework's Siemens.Automation.UI.Controls class PalettePropertyHint: which of a
// palette's colors and font follow the theme (all of them until the palette is given its own value).
namespace Siemens.Automation.UI.Controls
{
    public class PalettePropertyHint
    {
        public bool UseThemeFont { get; set; } = true;

        public bool UseThemeForeColor { get; set; } = true;

        public bool UseThemeBackColor { get; set; } = true;

        public bool UseThemeHeaderColor { get; set; } = true;

        public bool UseThemeHoverColor { get; set; } = true;
    }
}
