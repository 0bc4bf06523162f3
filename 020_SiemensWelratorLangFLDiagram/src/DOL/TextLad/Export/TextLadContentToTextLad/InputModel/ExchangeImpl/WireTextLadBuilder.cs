/*
 * Builds the description of one wire and also serves as the finished wire data, because the same
 * object implements both the builder and the read-side interfaces. Callers fill it through the
 * IExchangeWireTextLadBuilder methods by setting the uid, the power-rail flag and the endpoints,
 * and later read it back through IWireData and IElementData. Every Add method returns true and
 * rejects no input.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl
{
    /// <inheritdoc/>
    [DebuggerDisplay("WireText: UId = {m_Uid}, is Powerrail = {m_IsPowerRail}")]
    internal class WireTextLadBuilder : IWireTextLadBuilder, IExchangeWireTextLadBuilder, IWireData, IElementData
    {
        private bool m_IsPowerRail = default;

        private int m_Uid = default;

        /// <inheritdoc/>
        bool IWireData.IsPowerRail => this.m_IsPowerRail;

        /// <inheritdoc/>
        int IElementData.Uid => this.m_Uid;

        /// <inheritdoc/>
        IList<IConnection> IWireData.Connections => this.m_Connections;

        /// <inheritdoc/>
        bool IExchangeWireTextLadBuilder.AddIsPowerRail(bool isPowerRail)
        {
            // A later call overwrites the earlier flag instead of combining with it.
            this.m_IsPowerRail = isPowerRail;

            return true;
        }


        /// <inheritdoc/>
        bool IExchangeWireTextLadBuilder.AddParameter(
            ParameterKind parameterKind,
            int partUid,
            string connectionName)
        {
            // Each call appends a new connection even when one with the same part uid and name
            // already exists, so duplicates are kept in call order.
            IConnection parameter = new Connection();
            parameter.ParameterKind = parameterKind;
            parameter.PartUid = partUid;
            parameter.Name = connectionName;
            this.m_Connections.Add(parameter);

            return true;
        }

        /// <inheritdoc/>
        bool IExchangeWireTextLadBuilder.AddUid(int uid)
        {
            this.m_Uid = uid;

            return true;
        }

        /// <summary>
        /// IWireData.Connections returns this list itself rather than a copy, so changes made
        /// through it change this builder's state.
        /// </summary>
        private IList<IConnection> m_Connections = new List<IConnection>();
    }
}
