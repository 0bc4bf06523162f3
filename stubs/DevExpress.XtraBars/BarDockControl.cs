// Stands in for the DevExpress control library (no registry serves it): the area at a side of a form that
// docked bars sit in.
using System.Windows.Forms;
namespace DevExpress.XtraBars
{
    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }

        // The bar controls docked here, in row order.
        public bool IsEmpty
        {
            get { return Controls.Count == 0; }
        }
    }
}
