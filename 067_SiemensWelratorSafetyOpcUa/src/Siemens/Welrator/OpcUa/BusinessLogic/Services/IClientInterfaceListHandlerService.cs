using OpcUa.Itf.Interfaces.DataHandler;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Services
{
    /// <summary>
    /// The business logic's service for client interface lists: the list handler of a list, by the id of its core
    /// object (null when no handler is known for it).
    /// </summary>
    public interface IClientInterfaceListHandlerService
    {
        IInterfaceListHandler GetClientInterfaceListHandler(string listId);
    }
}
