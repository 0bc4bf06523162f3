// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects enum OpcUaMappingStatus.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public enum OpcUaMappingStatus
    {
        InvalidMappingType,
        MultipleMappings,
        NoMappingFound,
        Success
    }
}
