/*
 * Wire decorator that also serves the connection-name update by exposing the wire's connections as
 * name adapters through an explicit interface implementation. Construction is passed straight to
 * WireBaseCurrent. The adapter list is built on first access from the base Connections, keeping
 * only connections to parts, and is reused after that.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Wire.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Box.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Wire.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current.Impl
{
    internal class WireUpdateConnectionNameCurrent : WireBaseCurrent, IUpdateConnectionNameWire
    {
        private IList<IUpdateConnectionNameConnection> m_Connections;

        public WireUpdateConnectionNameCurrent(NetBaseCurrent netBase, 
            Func<IExchangeWireCurrent> createWireExchangeToDecorate) : base(netBase, createWireExchangeToDecorate)
        {
        }

        /// <summary>
        /// The list is built once, so connections added to the base wire after the first access do
        /// not appear. Renames made through an adapter write into the wire's own connection
        /// objects. Connections for which Create returns null, such as ones not to a part, are
        /// skipped.
        /// </summary>
        IList<IUpdateConnectionNameConnection> IUpdateConnectionNameWire.Connections
        {
            get
            {
                if (m_Connections == null)
                {
                    m_Connections = new List<IUpdateConnectionNameConnection>();

                    foreach (var c in Connections)
                    {
                        var con = UpdateConnectionNameConnectionCurrent.Create(c);
                        if (con != null)
                        {
                            m_Connections.Add(con);
                        }
                    }
                }

                return m_Connections;
            }
        }
    }
}
