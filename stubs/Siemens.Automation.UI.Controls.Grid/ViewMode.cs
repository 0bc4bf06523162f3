// Stand-in for the host framework: how a grid lays its rows out.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum ViewMode
    {
        Default,
        Normal,
        TabularList
    }
}
