// Stand-in for the host framework: how a grid lays its rows out.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum ViewMode
    {
        Default,
        Normal,
        TabularList,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BODY = 3,
        GridView = 4,
        List = 5,
        Tree = 6,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        SingleView = 7,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ColumnOnlyEditText = 8,
        SectionEndItem = 9,
        SynchronousMode = 10,
    }
}
