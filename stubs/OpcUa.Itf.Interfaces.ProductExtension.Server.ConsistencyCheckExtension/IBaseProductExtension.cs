// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension interface IBaseProductExtension.
namespace OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension
{
    public interface IBaseProductExtension
    {
    }
}
