// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension enum OpcUaCheckState.
namespace OpcUa.Itf.Interfaces.ProductExtension
{
    public enum OpcUaCheckState
    {
        Error,
        Fault,
        Info,
        Ok,
        WARNING,
        Warning
    }
}
