// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.DisplayStyle.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public enum DisplayStyle
    {
        List,
        Grid,
        FullBorder
    }
}
