// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects class OpcUaStructuredDataType.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public class OpcUaStructuredDataType
    {
    }
}
