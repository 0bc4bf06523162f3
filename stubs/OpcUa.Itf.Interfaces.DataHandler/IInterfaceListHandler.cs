// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.DataHandler interface IInterfaceListHandler.
namespace OpcUa.Itf.Interfaces.DataHandler
{
    public interface IInterfaceListHandler
    {
    }
}
