// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension enum OpcUaCheckState.
namespace OpcUa.Itf.Interfaces.ProductExtension
{
    public enum OpcUaCheckState
    {
        // By severity: the consistency checks keep what is at most Warning and report from Error (Fault above it) on.
        Ok,
        Info,
        Warning,
        WARNING = Warning,
        Error,
        Fault
    }
}
