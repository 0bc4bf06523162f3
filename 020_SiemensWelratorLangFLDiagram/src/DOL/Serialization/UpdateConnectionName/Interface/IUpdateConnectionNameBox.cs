/*
 * Box for connection-name updates: its UId and the negated connections whose names may need
 * changing.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface
{
    /// <summary>
    /// Interface for Part boxes
    /// </summary>
    internal interface IUpdateConnectionNameBox
    {
        IList<IUpdateConnectionNameConnection> NegatedConnections { get; }
        int UId { get; }
    }
}
