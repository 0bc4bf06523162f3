// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects enum OpcUaVariableValueStatus.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public enum OpcUaVariableValueStatus
    {
        InvalidArgument,
        InvalidStatus,
        MultipleValues,
        Success
    }
}
