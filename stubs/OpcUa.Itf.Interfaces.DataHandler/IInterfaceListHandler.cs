// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.DataHandler interface IInterfaceListHandler.
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.Nodes;

namespace OpcUa.Itf.Interfaces.DataHandler
{
    public interface IInterfaceListHandler
    {
        /// <summary>The id of the list's core object.</summary>
        string CoreObjectId { get; }

        /// <summary>The nodes of the list, in list order.</summary>
        IEnumerable<IDataNode> GetListNodes();
    }
}
