/*
 * Counterpart of WireCREFPinNumberToPinNameCurrent built on the V12 wire, data and exchange types.
 * Connections wraps each connection of the V12 wire data in a ConWrapperCurrentV12.
 * ChangeNameConToNumberedCon unwraps such a wrapper and looks the connection up in the wire's
 * list. It swaps in a ConnectionToPartDataV12 with the given pin name at the same index, and logs
 * a part error when nothing matches.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.V12.Impl
{
    /// <summary>
    /// The wire represents the legacy IWireCREFPinNumberToPinNameAlgo.
    /// </summary>
    internal
    class WireCREFPinNumberToPinNameV12 : WireBaseV12, IWireCREFPinNumberToPinNameAlgo
    {
        public WireCREFPinNumberToPinNameV12(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
            : base(netBase, createWireExchangeToDecorate)
        {
        }

        public IEnumerable<IConCREFPinNumberToPinNameAlgo> Connections
        {
            get
            {
                // New wrappers are created on every enumeration; the lookup later compares the
                // wrapped connection, not the wrapper.
                foreach (var con in this.WireData.Connections)
                {
                    yield return new ConWrapperCurrentV12(con);
                }
            }
        }

        private bool ChangeConInList(
            string pinName, ConnectionToPartDataV12 baseCon, IList<IBaseConnectionV12> cons)
        {
            bool conFound = false;
            int index = cons.IndexOf(baseCon);
            if (index >= 0)
            {
                conFound = true;
                ConnectionToPartDataV12 newCon =
                    new ConnectionToPartDataV12()
                    {
                        CommentId = baseCon.CommentId
                    ,
                        CommentString = baseCon.CommentString
                    ,
                        ConnectionName = pinName
                    ,
                        PartUId = baseCon.PartUId
                    };
                // Replacing at the found index keeps the order; with a match at index 0 of three
                // connections, the copy ends up at index 0 and the count stays three.
                cons.RemoveAt(index);
                cons.Insert(index, newCon);
            }
            return conFound;
        }

        public bool ChangeNameConToNumberedCon(IConCREFPinNumberToPinNameAlgo con, string pinName)
        {
            bool error = false;
            // Only ConWrapperCurrentV12 is accepted; a ConWrapperCurrent from the current model
            // falls through to the logged failure.
            if (con is ConWrapperCurrentV12)
            {
                var castedCon = (ConnectionToPartDataV12)((ConWrapperCurrentV12)con).Con;
                error  = ChangeConInList(pinName, castedCon, this.WireData.Connections);
            }
            if (!error)
            {
                error = false;
                NetBase.ErrorFeedback.LogPartError(
                    ErrorKind.RequestedConnectionDoesNotExistAtPart
                , null);
            }

            // Returns true whether or not a connection was replaced.
            return true;
        }
    }
}
