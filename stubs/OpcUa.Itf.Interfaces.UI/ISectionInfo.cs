// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI interface ISectionInfo.
namespace OpcUa.Itf.Interfaces.UI
{
    public interface ISectionInfo
    {
    }
}
