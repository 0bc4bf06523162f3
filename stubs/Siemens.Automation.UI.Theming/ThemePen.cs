// Stands in for the host framework's Siemens.Automation.UI.Theming pens of a theme (Theme.Pen): a pen of each theme
// colour the PLC languages draw lines with.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Siemens.Automation.UI.Theming
{
    public class ThemePen
    {
        private readonly ThemeColor m_Color;

        public ThemePen(ThemeColor color)
        {
            m_Color = color;
        }

        public Pen DarkBlue => new Pen(m_Color.DarkBlue);

        public Pen FontWarning => new Pen(m_Color.FontWarning);

        public Pen Highlight => new Pen(m_Color.Highlight);

        public Pen HighlightDot => new Pen(m_Color.Highlight) { DashStyle = DashStyle.Dot };

        public Pen FocusDot => new Pen(m_Color.Focus) { DashStyle = DashStyle.Dot };

        public Pen Selection => new Pen(m_Color.Selection);

        public Pen SelectionInActive => new Pen(m_Color.SelectionInActive);

        public Pen SeparatorDark => new Pen(m_Color.SeparatorDark);

        public Pen SeparatorLight => new Pen(m_Color.SeparatorLight);

        public Pen White => new Pen(m_Color.White);
    }
}
