// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Client interface IOpcUaClientCompileExtension.
namespace OpcUa.Itf.Interfaces.ProductExtension.Client
{
    public interface IOpcUaClientCompileExtension
    {
    }
}
