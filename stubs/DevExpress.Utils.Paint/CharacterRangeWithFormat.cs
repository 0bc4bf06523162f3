// Stands in for the DevExpress control library (no registry serves it): a run of characters drawn with its
// own text and background brushes.
using System.Drawing;
namespace DevExpress.Utils.Paint
{
    public class CharacterRangeWithFormat
    {
        public CharacterRangeWithFormat(int first, int length, Brush foreBrush, Brush backBrush)
        {
            First = first;
            Length = length;
            ForeBrush = foreBrush;
            BackBrush = backBrush;
        }

        public int First { get; }

        public int Length { get; }

        public Brush ForeBrush { get; }

        public Brush BackBrush { get; }
    }
}
