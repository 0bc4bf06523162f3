// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.Services class OpcUaFeedbackMeta.
namespace OpcUa.Itf.Interfaces.Services
{
    public class OpcUaFeedbackMeta
    {
    }
}
