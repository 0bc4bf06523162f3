// Stands in for the DevExpress control library (no registry serves it): the text format of a printed brick
// (alignment, wrapping).
using System;
using System.Drawing;
namespace DevExpress.XtraPrinting
{
    public class BrickStringFormat : ICloneable
    {
        public BrickStringFormat() : this(StringAlignment.Near, StringAlignment.Near, 0)
        {
        }

        public BrickStringFormat(StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags formatFlags)
        {
            Alignment = alignment;
            LineAlignment = lineAlignment;
            FormatFlags = formatFlags;
        }

        public StringAlignment Alignment { get; }

        public StringAlignment LineAlignment { get; }

        public StringFormatFlags FormatFlags { get; }

        public StringFormat Value
        {
            get { return new StringFormat(FormatFlags) { Alignment = Alignment, LineAlignment = LineAlignment }; }
        }

        object ICloneable.Clone()
        {
            return new BrickStringFormat(Alignment, LineAlignment, FormatFlags);
        }

        public override bool Equals(object obj)
        {
            BrickStringFormat other = obj as BrickStringFormat;
            return other != null && other.Alignment == Alignment && other.LineAlignment == LineAlignment && other.FormatFlags == FormatFlags;
        }

        public override int GetHashCode()
        {
            return ((int)Alignment * 3 + (int)LineAlignment) * 31 + (int)FormatFlags;
        }
    }
}
