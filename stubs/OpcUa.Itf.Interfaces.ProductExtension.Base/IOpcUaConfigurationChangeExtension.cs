// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Base interface IOpcUaConfigurationChangeExtension.
namespace OpcUa.Itf.Interfaces.ProductExtension.Base
{
    public interface IOpcUaConfigurationChangeExtension
    {
    }
}
