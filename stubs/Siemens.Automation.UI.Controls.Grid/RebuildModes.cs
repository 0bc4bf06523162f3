// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.RebuildModes: what a rebuild does besides reading the rows anew.
namespace Siemens.Automation.UI.Controls.Grid
{
    [System.Flags]
    public enum RebuildModes
    {
        None = 0,
        RecalculateWidth = 1,
        ReloadGridData = 2,
        ReloadViewData = 4
    }
}
