// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects class OpcUaDefaultMapping.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public class OpcUaDefaultMapping
    {
    }
}
