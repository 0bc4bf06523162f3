// Stand-in for the host framework: how a grid's auto fill fills out the rows below the source.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum AutoFilloutMode
    {
        None,
        OnlyFillRows,
        InsertAndOverwrite
    }
}
