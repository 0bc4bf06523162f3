// Stands in for the DevExpress control library (no registry serves it): the rectangles of the parts of a
// link, by part; a part without one gives an empty rectangle.
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarLinkRects
    {
        private readonly Dictionary<BarLinkParts, Rectangle> rects = new Dictionary<BarLinkParts, Rectangle>();

        public Rectangle this[BarLinkParts part]
        {
            get { Rectangle r; return rects.TryGetValue(part, out r) ? r : Rectangle.Empty; }
            set { rects[part] = value; }
        }

        public void SetWidth(BarLinkParts part, int width)
        {
            Rectangle r = this[part];
            r.Width = width;
            this[part] = r;
        }

        // Moves every part by the distance.
        public void Offset(int x, int y)
        {
            foreach (BarLinkParts part in new List<BarLinkParts>(rects.Keys))
            {
                Rectangle r = rects[part];
                r.Offset(x, y);
                rects[part] = r;
            }
        }

        // Moves one part by the distance.
        public void Offset(BarLinkParts part, int x, int y)
        {
            Rectangle r = this[part];
            if (r.IsEmpty) return;
            r.Offset(x, y);
            this[part] = r;
        }

        public void Clear()
        {
            rects.Clear();
        }
    }
}
