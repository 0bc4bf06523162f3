// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.Tree interface IList.
namespace OpcUa.Itf.Interfaces.Tree
{
    public interface IList
    {
    }
}
