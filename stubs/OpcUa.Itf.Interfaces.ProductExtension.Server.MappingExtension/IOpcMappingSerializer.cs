// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension interface IOpcMappingSerializer.
namespace OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension
{
    public interface IOpcMappingSerializer
    {
    }
}
