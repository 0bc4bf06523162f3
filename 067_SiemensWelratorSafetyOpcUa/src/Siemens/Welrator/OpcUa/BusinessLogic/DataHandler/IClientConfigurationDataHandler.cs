using System.Collections.Generic;
using OpcUa.Itf.Interfaces.DataHandler;

namespace Siemens.Welrator.OpcUa.BusinessLogic.DataHandler
{
    /// <summary>
    /// The OPC UA business logic's data handler of one client interface (the handler the OPC UA service gives for the
    /// interface's id, and the one the client compile hands in as "ClientConfigurationDataHandler"): the interface's
    /// properties as configured in the editor, and the handlers of its lists.
    /// </summary>
    public interface IClientConfigurationDataHandler
    {
        ClientInterfaceProperties GetClientInterfaceProperties();

        IEnumerable<IInterfaceListHandler> GetInterfaceListHandlers();
    }
}
