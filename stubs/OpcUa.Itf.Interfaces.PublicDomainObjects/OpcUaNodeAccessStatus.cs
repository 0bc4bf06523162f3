// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects enum OpcUaNodeAccessStatus.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public enum OpcUaNodeAccessStatus
    {
        InvalidInstance,
        MultipleBrownPaths,
        NamespaceUriNotFound,
        NodeNotFound,
        Success
    }
}
