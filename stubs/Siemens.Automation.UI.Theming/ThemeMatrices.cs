// Stands in for the host framework's Siemens.Automation.UI.Theming measures of a theme: where a cell's text sits.
namespace Siemens.Automation.UI.Theming
{
    public class ThemeMatrices
    {
        /// <summary>Pixels from a cell's left border to its text.</summary>
        public int TextOffsetFromLeft { get; } = 4;

        /// <summary>Pixels from a cell's bottom border to the text's base line.</summary>
        public int TextBaselineFromBottom { get; } = 5;
    }
}
