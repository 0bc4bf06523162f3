// Stands in for the DevExpress control library (no registry serves it): an object of the bars (menu, bar,
// editor form): whether a click or focus change closes its menus.
using System.Windows.Forms;
using DevExpress.XtraBars.Controls;
namespace DevExpress.XtraBars
{
    public interface IBarObject
    {
        bool IsBarObject { get; }

        BarManager Manager { get; }

        bool ShouldCloseMenuOnClick(MouseInfoArgs e);

        bool ShouldCloseOnOuterClick(MouseInfoArgs e);

        bool ShouldCloseOnLostFocus(Control newFocus);
    }
}
