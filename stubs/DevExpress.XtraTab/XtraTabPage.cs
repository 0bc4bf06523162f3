// Stands in for the DevExpress control library (no registry serves it): a page of a tab control.
using System.Windows.Forms;
namespace DevExpress.XtraTab
{
    public class XtraTabPage : Panel
    {
        public XtraTabPage()
        {
        }

        public XtraTabPage(string text)
        {
            Text = text;
        }
    }
}
