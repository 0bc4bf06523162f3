// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI interface IOpcUaServerUiExtension.
namespace OpcUa.Itf.Interfaces.UI
{
    public interface IOpcUaServerUiExtension
    {
    }
}
