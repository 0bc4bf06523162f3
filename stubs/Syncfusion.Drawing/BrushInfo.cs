// Stands in for the Syncfusion control library (no registry serves it): a description of a fill,
// a solid colour or a two-colour gradient, compared by value. BrushPaint paints it.
using System.Drawing;

namespace Syncfusion.Drawing
{
    public sealed class BrushInfo
    {
        /// <summary>No fill: painting it draws nothing.</summary>
        public static readonly BrushInfo Empty = new BrushInfo(Color.Empty);

        public BrushInfo(Color color)
        {
            Style = BrushStyle.Solid;
            GradientStyle = GradientStyle.None;
            BackColor = color;
            ForeColor = color;
        }

        public BrushInfo(GradientStyle gradientStyle, Color startColor, Color endColor)
        {
            Style = BrushStyle.Gradient;
            GradientStyle = gradientStyle;
            BackColor = startColor;
            ForeColor = endColor;
        }

        public BrushStyle Style { get; }

        public GradientStyle GradientStyle { get; }

        /// <summary>The solid colour, or the gradient's start colour.</summary>
        public Color BackColor { get; }

        /// <summary>The gradient's end colour (the solid colour again for a solid brush).</summary>
        public Color ForeColor { get; }

        public bool IsEmpty => Equals(Empty);

        public BrushInfo Clone()
        {
            return (BrushInfo)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            return obj is BrushInfo other && other.Style == Style && other.GradientStyle == GradientStyle
                && other.BackColor == BackColor && other.ForeColor == ForeColor;
        }

        public override int GetHashCode()
        {
            return BackColor.GetHashCode() ^ (ForeColor.GetHashCode() * 31) ^ ((int)Style << 4) ^ (int)GradientStyle;
        }

        public static bool operator ==(BrushInfo a, BrushInfo b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(BrushInfo a, BrushInfo b)
        {
            return !(a == b);
        }
    }
}
