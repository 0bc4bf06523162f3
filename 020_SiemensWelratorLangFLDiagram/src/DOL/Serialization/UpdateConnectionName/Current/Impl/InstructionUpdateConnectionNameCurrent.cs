/*
 * Adapts an instruction part to the interface the connection-name update reads. It exposes the
 * instruction reference id, the UId and the negated connections, with missing ids reported as 0.
 * The negated connections are converted from the part data on first access and cached.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl
{
  internal class InstructionUpdateConnectionNameCurrent : InstructionPartBaseCurrent, IUpdateConnectionNameInstruction
  {
    /// <summary>
    /// Null until first read of NegatedConnections. After that it holds the cached, filtered list.
    /// </summary>
    IList<IUpdateConnectionNameConnection> m_NegatedConnections;

    public InstructionUpdateConnectionNameCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      : base(netBase, createInstructionPartExchangeToDecorate)
    {

    }

    int IUpdateConnectionNameInstruction.InstructionRefId
    {
      // An instruction without an ident reference reports 0 instead of throwing.
      get { return InstructionData.InstructionIdentRefId.GetValueOrDefault(); }
    }

    IList<IUpdateConnectionNameConnection> IUpdateConnectionNameBox.NegatedConnections
    {
      get
      {
        if (m_NegatedConnections == null)
        {
          // Built only once. A null result from Create, meaning a connection that could not be
          // converted, is skipped rather than added.
          m_NegatedConnections = new List<IUpdateConnectionNameConnection>();
          foreach (var conn in PartData.NegatedConnections)
          {
            var updateConnection = UpdateConnectionNameConnectionCurrent.Create(conn);
            if (updateConnection != null)
              m_NegatedConnections.Add(updateConnection);
          }
        }
        return m_NegatedConnections;
      }
    }

    int IUpdateConnectionNameBox.UId
    {
      // A missing UId becomes 0.
      get { return UId.GetValueOrDefault(); }
    }


  }
}
