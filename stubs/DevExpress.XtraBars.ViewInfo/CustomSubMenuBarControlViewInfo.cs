// Stands in for the DevExpress control library (no registry serves it): the layout of a sub-menu: its
// links one below the other.
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class CustomSubMenuBarControlViewInfo : BarControlViewInfo
    {
        public CustomSubMenuBarControlViewInfo(BarDrawParameters parameters, Controls.CustomControl bar) : base(parameters, bar)
        {
        }

        public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            bounds = r;
            int y = r.Y;
            foreach (BarLinkViewInfo link in Links)
            {
                Size size = link.CalcLinkSize(g, sourceObject);
                link.CalcViewInfo(g, sourceObject, new Rectangle(r.X, y, r.Width, size.Height));
                y += size.Height;
            }
        }
    }
}
