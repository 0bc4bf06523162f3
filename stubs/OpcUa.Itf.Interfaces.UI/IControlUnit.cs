// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI interface IControlUnit.
namespace OpcUa.Itf.Interfaces.UI
{
    public interface IControlUnit
    {
    }
}
