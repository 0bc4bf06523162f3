// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Client interface IOpcUaClientListTypeExtension.
namespace OpcUa.Itf.Interfaces.ProductExtension.Client
{
    public interface IOpcUaClientListTypeExtension
    {
    }
}
