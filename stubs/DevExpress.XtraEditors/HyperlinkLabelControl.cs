// Stands in for the DevExpress control library (no registry serves it): a label that shows a link.
using System.Windows.Forms;
namespace DevExpress.XtraEditors
{
    public class HyperlinkLabelControl : LinkLabel
    {
    }
}
