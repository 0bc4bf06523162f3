// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.RowHeaderStyle.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public enum RowHeaderStyle
    {
        None,
        Object
    }
}
