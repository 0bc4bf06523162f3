// Stands in for the DevExpress control library (no registry serves it): what the themed painter draws or
// measures: a part and state of a visual-style class, in a rectangle (a null Graphics: measure only).
using System.Drawing;
namespace DevExpress.Utils.WXPaint
{
    public class WXPPainterArgs
    {
        public WXPPainterArgs(Graphics graphics, string themeName, Rectangle bounds, int partId, int stateId)
        {
            Graphics = graphics;
            ThemeName = themeName;
            Bounds = bounds;
            PartId = partId;
            StateId = stateId;
        }

        public Graphics Graphics { get; set; }

        public string ThemeName { get; set; }

        public Rectangle Bounds { get; set; }

        public int PartId { get; set; }

        public int StateId { get; set; }
    }
}
