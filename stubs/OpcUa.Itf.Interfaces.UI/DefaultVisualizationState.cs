// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI enum DefaultVisualizationState.
namespace OpcUa.Itf.Interfaces.UI
{
    public enum DefaultVisualizationState
    {
        Disabled,
        ReadOnly
    }
}
