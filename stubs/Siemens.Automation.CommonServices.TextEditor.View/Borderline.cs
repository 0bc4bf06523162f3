// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor.View class Borderline, one edge of the
// frame drawn around a text view's overlay: its line style, colour and width in pixels.
using System.Drawing;

namespace Siemens.Automation.CommonServices.TextEditor.View
{
    public class Borderline
    {
        public enum Linestyles
        {
            None,
            Solid,
            NormalSolid
        }

        public Borderline(Linestyles linestyle, Color color)
            : this(linestyle, color, 1)
        {
        }

        public Borderline(Linestyles linestyle, Color color, int width)
        {
            Linestyle = linestyle;
            Color = color;
            Width = width;
        }

        public Linestyles Linestyle { get; }

        public Color Color { get; }

        public int Width { get; }

        /// <summary>The line's width in pixels (as <see cref="Width"/>).</summary>
        public int LineWidthPX => Width;
    }
}
