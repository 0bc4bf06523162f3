// Stands in for the Syncfusion control library (no registry serves it): how far the tab
// scroll buttons move the tabs: one tab, or a panel's width of tabs.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum ScrollIncrement
    {
        Tab,
        Page
    }
}
