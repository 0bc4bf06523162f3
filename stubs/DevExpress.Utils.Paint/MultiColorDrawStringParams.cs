// Stands in for the DevExpress control library (no registry serves it): a text to draw in runs of
// different colours.
using System.Drawing;
namespace DevExpress.Utils.Paint
{
    public class MultiColorDrawStringParams
    {
        public string Text;
        public Rectangle Bounds;
        public Brush BackBrush;
        public StringFormat Format;
        public CharacterRangeWithFormat[] Ranges;
    }
}
