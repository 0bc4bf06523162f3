// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension interface IOpcMappingParser.
namespace OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension
{
    public interface IOpcMappingParser
    {
    }
}
