// Stands in for the DevExpress control library (no registry serves it): the layout of a bar control: the
// rectangles of its links.
using System.Collections;
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarControlViewInfo : CustomLinksControlViewInfo
    {
        public BarControlViewInfo(BarDrawParameters parameters, Controls.CustomControl barControl) : base(parameters, barControl)
        {
        }

        public ArrayList Links { get; } = new ArrayList();

        // The bar the control shows, or null.
        public Bar Bar
        {
            get { Controls.CustomBarControl control = BarControl as Controls.CustomBarControl; return control == null ? null : control.Bar; }
        }

        // The handle the bar is dragged by, and the size grip of a status bar, as the layout set them.
        public Rectangle DragBorder { get; set; }

        public Rectangle SizeGrip { get; set; }

        // Whether links are laid out at their own bounds rather than on a grid.
        public virtual bool LinksUseRealBounds
        {
            get { return false; }
        }

        // Whether the bar is its manager's status bar.
        public virtual bool IsStatusBar
        {
            get { return Manager != null && BarControl is Controls.CustomBarControl && ((Controls.CustomBarControl)BarControl).Bar != null && ((Controls.CustomBarControl)BarControl).Bar == Manager.StatusBar; }
        }

        // The space above and below the links.
        protected virtual int VertIndent
        {
            get { return DrawParameters == null ? 2 : DrawParameters.Constants.BarDockedIndent; }
        }

        // The space between the bar's bounds and its links on that side.
        protected virtual int CalcContentIndent(BarIndent indent)
        {
            return 2;
        }

        // Lays the link infos out left to right inside the rectangle.
        public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle r)
        {
            bounds = r;
            int x = r.X;
            foreach (BarLinkViewInfo link in Links)
            {
                Size size = link.CalcLinkSize(g, sourceObject);
                link.CalcViewInfo(g, sourceObject, new Rectangle(x, r.Y, size.Width, r.Height));
                x += size.Width;
            }
        }
    }
}
