// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI class ControlInfoProvider.
namespace OpcUa.Itf.Interfaces.UI
{
    public class ControlInfoProvider
    {
    }
}
