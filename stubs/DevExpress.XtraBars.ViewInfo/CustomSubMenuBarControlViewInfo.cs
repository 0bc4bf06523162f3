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

        // The links of the menu with their row heights, as the layout set them.
        public System.Collections.ArrayList BarLinksViewInfo { get; } = new System.Collections.ArrayList();

        // The strip at the menu's left side (empty: none).
        public Rectangle MenuBar
        {
            get
            {
                int width = BarControl == null ? 0 : BarControl.MenuBarWidth;
                return width <= 0 ? Rectangle.Empty : new Rectangle(Bounds.X, Bounds.Y, width, Bounds.Height);
            }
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
