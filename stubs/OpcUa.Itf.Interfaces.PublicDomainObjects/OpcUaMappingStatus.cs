// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects enum OpcUaMappingStatus.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public enum OpcUaMappingStatus
    {
        InvalidMappingType,
        MultipleMappings,
        NoMappingFound,
        Success,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        TooManyMappings = 4,
    }
}
