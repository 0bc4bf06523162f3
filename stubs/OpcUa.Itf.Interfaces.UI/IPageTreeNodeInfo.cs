// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI interface IPageTreeNodeInfo.
namespace OpcUa.Itf.Interfaces.UI
{
    public interface IPageTreeNodeInfo
    {
    }
}
