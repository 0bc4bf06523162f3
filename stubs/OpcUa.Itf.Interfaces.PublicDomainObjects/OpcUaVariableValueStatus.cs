// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects enum OpcUaVariableValueStatus.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public enum OpcUaVariableValueStatus
    {
        InvalidArgument,
        InvalidStatus,
        MultipleValues,
        Success,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Default = 4,
        Good = 5,
        None = 6,
        NotPresent = 7,
        NotSet = 8,
        Null = 9,
        Valid = 10,
    }
}
