// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.VisualizationType.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public enum VisualizationType
    {
        Text,
        IPv4Address
    }
}
