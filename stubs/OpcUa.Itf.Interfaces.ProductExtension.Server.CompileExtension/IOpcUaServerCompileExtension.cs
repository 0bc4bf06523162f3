// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension interface IOpcUaServerCompileExtension.
namespace OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension
{
    public interface IOpcUaServerCompileExtension
    {
    }
}
