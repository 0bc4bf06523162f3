/*
 * Adapts a call part to the interface the connection-name update reads. It exposes the block
 * interface reference id, the UId and the negated connections. Each value is taken from the
 * underlying call-part and part data. Missing ids come back as 0.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.ConnectionPoint;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl
{
  internal class CallPartUpdateConnectionNameCurrent : CallPartBaseCurrent, IUpdateConnectionNameCallPart
  {
    /// <summary>
    /// Stays null until NegatedConnections is first read, then holds the converted list for every
    /// later read.
    /// </summary>
    IList<IUpdateConnectionNameConnection> m_NegatedConnections;

    public CallPartUpdateConnectionNameCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
      : base(netBase, createCallPartExchangeToDecorate)
    {
    }

    int IUpdateConnectionNameCallPart.BlockInterfaceInfoRefId
    {
      // A call part without a block interface reference reports 0 rather than failing.
      get { return CallPartData.BlockInterfaceInfoIdentRefId.GetValueOrDefault(); }
    }

    IList<IUpdateConnectionNameConnection> IUpdateConnectionNameBox.NegatedConnections
    {
      get
      {
        // The list is built once, on first access. Later changes to PartData.NegatedConnections
        // are not picked up.
        if (m_NegatedConnections == null)
        {
          m_NegatedConnections = new List<IUpdateConnectionNameConnection>();
          foreach (var conn in PartData.NegatedConnections)
          {
            var updateConnection = UpdateConnectionNameConnectionCurrent.Create(conn);
            // Connections that Create cannot convert return null and are dropped, so the list can
            // be shorter than the source collection.
            if (updateConnection != null)
              m_NegatedConnections.Add(updateConnection);
          }
        }
        return m_NegatedConnections;
      }
    }

    int IUpdateConnectionNameBox.UId
    {
      // A part with no UId reports 0.
      get { return UId.GetValueOrDefault(); }
    }
  }
}
