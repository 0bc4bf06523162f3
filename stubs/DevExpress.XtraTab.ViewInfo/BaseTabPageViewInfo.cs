// Stands in for the DevExpress control library (no registry serves it): where the header of one page is
// drawn.
using System.Drawing;
namespace DevExpress.XtraTab.ViewInfo
{
    public class BaseTabPageViewInfo
    {
        public BaseTabPageViewInfo(XtraTabPage page, Rectangle bounds)
        {
            Page = page;
            Bounds = bounds;
        }

        public XtraTabPage Page { get; }

        public Rectangle Bounds { get; }
    }
}
