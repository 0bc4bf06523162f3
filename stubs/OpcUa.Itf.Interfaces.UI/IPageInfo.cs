// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI interface IPageInfo.
namespace OpcUa.Itf.Interfaces.UI
{
    public interface IPageInfo
    {
    }
}
