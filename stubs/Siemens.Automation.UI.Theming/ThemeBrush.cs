// Stands in for the host framework's Siemens.Automation.UI.Theming brushes of a theme (Theme.Brush): a brush of each
// theme colour the PLC languages fill with.
using System.Drawing;

namespace Siemens.Automation.UI.Theming
{
    public class ThemeBrush
    {
        private readonly ThemeColor m_Color;

        public ThemeBrush(ThemeColor color)
        {
            m_Color = color;
        }

        public Brush DarkBlue => new SolidBrush(m_Color.DarkBlue);

        public Brush Error => new SolidBrush(m_Color.Error);

        public Brush PaletteHeader => new SolidBrush(m_Color.PaletteHeader);

        public Brush Focus => new SolidBrush(m_Color.Focus);

        public Brush Font => new SolidBrush(m_Color.Font);

        public Brush FontWarning => new SolidBrush(m_Color.FontWarning);

        public Brush Inactive => new SolidBrush(m_Color.Inactive);

        public Brush Selection => new SolidBrush(m_Color.Selection);

        public Brush SelectionInActive => new SolidBrush(m_Color.SelectionInActive);
    }
}
