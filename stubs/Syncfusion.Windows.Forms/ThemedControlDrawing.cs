// Stands in for the Syncfusion control library (no registry serves it): draws parts of a window
// class ("EDIT", "BUTTON", "TREEVIEW" …) with the current visual style.
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Syncfusion.Windows.Forms
{
    public class ThemedControlDrawing
    {
        readonly string m_ClassName;

        public ThemedControlDrawing(string className)
        {
            m_ClassName = className;
        }

        public void DrawThemeBackground(Graphics g, int part, int state, Rectangle rect)
        {
            DrawThemeBackground(g, part, state, rect, rect);
        }

        public void DrawThemeBackground(Graphics g, int part, int state, Rectangle rect, Rectangle clip)
        {
            new VisualStyleRenderer(m_ClassName, part, state).DrawBackground(g, rect, clip);
        }
    }
}
