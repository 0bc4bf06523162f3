// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects enum OpcUaNodeAccessStatus.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public enum OpcUaNodeAccessStatus
    {
        InvalidInstance,
        MultipleBrownPaths,
        NamespaceUriNotFound,
        NodeNotFound,
        Success,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Available = 5,
        Default = 6,
        Ok = 7,
    }
}
