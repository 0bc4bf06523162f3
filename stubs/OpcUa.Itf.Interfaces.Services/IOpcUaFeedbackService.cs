// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.Services interface IOpcUaFeedbackService.
namespace OpcUa.Itf.Interfaces.Services
{
    public interface IOpcUaFeedbackService
    {
    }
}
