/*
 * Wire for connection-name updates, listing the connections whose names the update may rewrite.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface
{
    /// <summary>
    /// Interface for Wire
    /// </summary>
    internal interface IUpdateConnectionNameWire
    {
        IList<IUpdateConnectionNameConnection> Connections { get; }
    }
}
