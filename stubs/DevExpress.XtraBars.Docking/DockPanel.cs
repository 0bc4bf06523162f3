// Stands in for the DevExpress control library (no registry serves it): a panel that docks to a side of
// its form, floats or hides.
using System.Windows.Forms;
namespace DevExpress.XtraBars.Docking
{
    public class DockPanel : Panel
    {
    }
}
