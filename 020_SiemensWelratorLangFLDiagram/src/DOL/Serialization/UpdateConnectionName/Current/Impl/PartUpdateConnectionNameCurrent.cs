/*
 * Adapts a plain part to the interface the connection-name update reads. It exposes the part's
 * gate, UId, negated connections and template cardinalities. Both collections are built lazily
 * from PartData and then cached.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl
{
  internal class PartUpdateConnectionNameCurrent : PartBaseCurrent, IUpdateConnectionNamePart
  {
    IList<IUpdateConnectionNameConnection> m_NegatedConnections;
    /// <summary>
    /// Holds the name-to-cardinality map once built. It stays null for parts without template
    /// cardinalities.
    /// </summary>
    IDictionary<string, int> m_TemplateCardinalityValues;

    public PartUpdateConnectionNameCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
      : base(netBase, createPartExchangeToDecorate)
    {

    }

    public IDictionary<string, int> TemplateCardinalityValues
    {
      get
      {
        // When the part has no cardinalities, the map is never created. Every read then re-checks
        // PartData and returns null, not an empty dictionary.
        if (m_TemplateCardinalityValues == null)
        {
          if (PartData.TemplateCardinalities?.Count > 0)
          {
            // Keys are compared ignoring case, so "N" and "n" are the same entry. Two
            // cardinalities whose names differ only in case make Add throw ArgumentException.
            m_TemplateCardinalityValues = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var cardinality in PartData.TemplateCardinalities)
            {
              m_TemplateCardinalityValues.Add(cardinality.Name, cardinality.Cardinality);
            }
          }
        }
        return m_TemplateCardinalityValues;
      }
    }

    string IUpdateConnectionNamePart.Gate
    {
      get { return PartData.Gate; }
    }

    IList<IUpdateConnectionNameConnection> IUpdateConnectionNameBox.NegatedConnections
    {
      get
      {
        if (m_NegatedConnections == null)
        {
          // Built once on first access. Connections that Create returns as null are left out.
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
      // A missing UId is reported as 0.
      get { return UId.GetValueOrDefault(); }
    }
  }
}
