// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.Nodes interface IDataNode.
namespace OpcUa.Itf.Interfaces.Nodes
{
    public interface IDataNode
    {
    }
}
