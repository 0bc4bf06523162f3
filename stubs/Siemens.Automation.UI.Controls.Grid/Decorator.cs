// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Decorator: one part of a cell's
// drawing; decorators chain, each drawing itself and then the component it wraps.
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class Decorator
    {
        private Decorator m_Component;

        public Graphics Graphics { get; set; }
        public Rectangle Bounds { get; set; }

        /// <summary>Where the decorator draws (its bounds).</summary>
        public Rectangle DrawArea
        {
            get => Bounds;
            set => Bounds = value;
        }

        public void SetComponent(Decorator component)
        {
            m_Component = component;
        }

        public virtual void DrawOperation()
        {
            if (m_Component != null)
            {
                m_Component.Graphics = m_Component.Graphics ?? Graphics;
                if (m_Component.Bounds.IsEmpty)
                    m_Component.Bounds = Bounds;
                m_Component.DrawOperation();
            }
        }
    }
}
