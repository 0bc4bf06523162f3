/*
 * Adapts a wire to the pin-name-to-number algorithm. It exposes the wire's connections as wrappers
 * and lets the algorithm swap one of them, in place, for a numbered connection. Unlike the call
 * part, a wire has a single list of IBaseConnectionV12, so the search covers only that list.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.V12.Impl
{
    internal class WireCREFPinNameToPinNumberV12 : WireBaseV12, IWireCREFPinNameToPinNumberAlgo
    {
        public WireCREFPinNameToPinNumberV12(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
            : base(netBase, createWireExchangeToDecorate)
        {
        }

        IEnumerable<IConCREFPinNameToPinNumberAlgo> IWireCREFPinNameToPinNumberAlgo.Connections
        {
            get
            {
                // Every connection is wrapped, including those that are not part connections. For
                // those, the wrapper reports false from IsPartConnection and null for name and
                // UId.
                foreach (var con in WireData.Connections)
                {
                    yield return new ConWrapperV12(con);
                }
            }
        }

        /// <summary>
        /// Does the same replacement as the call part, but over the wire's base-typed list. A
        /// ConnectionToCallPartParameterDataV12 takes baseCon's slot, with the comment id, comment
        /// text and part UId copied and the pin number as text, e.g. 12 becomes "12". The list
        /// order is kept.
        /// </summary>
        private bool ChangeConInList(int pinNumber, ConnectionToPartDataV12 baseCon, IList<IBaseConnectionV12> cons)
        {
            bool ret = false;
            var conIdx = cons.IndexOf(baseCon);
            if (conIdx >= 0)
            {
                ret = true;
                var newCon = new ConnectionToCallPartParameterDataV12()
                {
                    CommentId = baseCon.CommentId,
                    CommentString = baseCon.CommentString,
                    ConnectionName = pinNumber.ToString(),
                    PartUId = baseCon.PartUId
                };

                cons.RemoveAt(conIdx);
                cons.Insert(conIdx, newCon);
            }

            return ret;
        }

        /// <summary>
        /// Logs when the connection is not on this wire, and returns whether the
        /// replacement happened.
        /// </summary>
        public bool ChangeNameConToNumberedCon(IConCREFPinNameToPinNumberAlgo con, int pinNumber)
        {
            var ret = false;
            if (con is ConWrapperV12)
            {
                // The cast throws if the wrapped connection is not a ConnectionToPartDataV12.
                var baseCon = (ConnectionToPartDataV12)((ConWrapperV12)con).Con;
                ret = ChangeConInList(pinNumber, baseCon, WireData.Connections);
            }

            if (!ret)
            {
                ret = false;
                NetBase.ErrorFeedback.LogPartError(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorKind.RequestedConnectionDoesNotExistAtPart, null);
            }
            return ret;
        }
    }
}
