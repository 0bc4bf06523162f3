/*
 * Reads a wire's connections by index and finds the index of a given connection. It can also list
 * just the references among those connections.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateWireAccessHelper
    {
        int ConnectionCount { get; }

        int IndexOf(IFLDNetUpdateWireConnection connection);

        IEnumerable<IFLDNetUpdateReference> GetReferences();

        IFLDNetUpdateWireConnection GetConnection(int index);
    }
}
