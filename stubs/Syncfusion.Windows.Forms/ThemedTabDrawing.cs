// Stands in for the Syncfusion control library (no registry serves it): draws the pane of a tab
// control with the current visual style.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Syncfusion.Windows.Forms
{
    public class ThemedTabDrawing : IDisposable
    {
        const int TabPane = 9;
        readonly string m_ClassName;
        Control m_Control;

        public ThemedTabDrawing(Control control, string className)
        {
            m_Control = control;
            m_ClassName = className;
        }

        public void DrawTabPane(Graphics g, Rectangle rect)
        {
            new VisualStyleRenderer(m_ClassName, TabPane, 0).DrawBackground(g, rect);
        }

        public void Dispose()
        {
            m_Control = null;
        }
    }
}
