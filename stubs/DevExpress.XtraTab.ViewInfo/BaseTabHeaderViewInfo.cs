// Stands in for the DevExpress control library (no registry serves it): the page headers of a tab control,
// laid out left to right.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraTab.ViewInfo
{
    public class BaseTabHeaderViewInfo
    {
        private readonly XtraTabControl owner;

        public BaseTabHeaderViewInfo(XtraTabControl owner)
        {
            this.owner = owner;
        }

        // One header per page, as wide as its text plus padding.
        public List<BaseTabPageViewInfo> AllPages
        {
            get
            {
                List<BaseTabPageViewInfo> pages = new List<BaseTabPageViewInfo>();
                int x = 0;
                foreach (XtraTabPage page in owner.TabPages)
                {
                    int width = TextRenderer.MeasureText(page.Text ?? "", owner.Font).Width + 2 * XtraTabControl.HeaderPadding;
                    pages.Add(new BaseTabPageViewInfo(page, new Rectangle(x, 0, width, XtraTabControl.HeaderHeight)));
                    x += width;
                }
                return pages;
            }
        }
    }
}
