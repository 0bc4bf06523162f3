// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Base interface IServerBusinessLogicExtension.
namespace OpcUa.Itf.Interfaces.ProductExtension.Base
{
    public interface IServerBusinessLogicExtension
    {
    }
}
