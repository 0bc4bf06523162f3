// Stands in for the DevExpress control library (no registry serves it): the graphics of a paint, with pens
// and brushes kept per colour for its length.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils
{
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();
        private readonly Dictionary<Color, Brush> brushes = new Dictionary<Color, Brush>();

        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public GraphicsCache(PaintEventArgs e) : this(e.Graphics)
        {
            PaintArgs = e;
        }

        public Graphics Graphics { get; }

        public PaintEventArgs PaintArgs { get; }

        public Pen GetPen(Color color)
        {
            Pen pen;
            if (!pens.TryGetValue(color, out pen))
            {
                pen = new Pen(color);
                pens.Add(color, pen);
            }
            return pen;
        }

        public Brush GetSolidBrush(Color color)
        {
            Brush brush;
            if (!brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                brushes.Add(color, brush);
            }
            return brush;
        }

        public void Dispose()
        {
            foreach (Pen pen in pens.Values)
            {
                pen.Dispose();
            }
            foreach (Brush brush in brushes.Values)
            {
                brush.Dispose();
            }
            pens.Clear();
            brushes.Clear();
        }
    }
}
