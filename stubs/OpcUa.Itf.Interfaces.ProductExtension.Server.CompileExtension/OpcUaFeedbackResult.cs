// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension class OpcUaFeedbackResult.
namespace OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension
{
    public class OpcUaFeedbackResult
    {
    }
}
