// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension interface IOpcSpecificMapping.
namespace OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension
{
    public interface IOpcSpecificMapping
    {
    }
}
