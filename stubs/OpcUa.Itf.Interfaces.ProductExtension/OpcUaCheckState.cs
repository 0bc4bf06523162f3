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
        Fault,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        OK = Ok,
        Warn = Warning, // the client checks pass what is "Warn or better" and stop "at Error or above"
    }
}
