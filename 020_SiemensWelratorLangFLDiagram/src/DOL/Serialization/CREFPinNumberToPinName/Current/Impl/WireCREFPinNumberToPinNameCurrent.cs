/*
 * Adapts a wire so the pin-number-to-pin-name algorithm can read and rewrite its connections.
 * Connections wraps each of the wire's connections in a ConWrapperCurrent.
 * ChangeNameConToNumberedCon unwraps such a wrapper and replaces the matching entry of the wire's
 * connection list with a copy that carries the given pin name, at the same position.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Current.Impl
{
    /// <summary>
    /// The wire represents the current IWireCREFPinNumberToPinNameAlgo.
    /// </summary>
    internal
    class WireCREFPinNumberToPinNameCurrent : WireBaseCurrent, IWireCREFPinNumberToPinNameAlgo
    {
        public
        WireCREFPinNumberToPinNameCurrent(NetBaseCurrent netBase
        , Func<IExchangeWireCurrent> createWireExchangeToDecorate)
            : base(netBase, createWireExchangeToDecorate)
        {
        }

        public IEnumerable<IConCREFPinNumberToPinNameAlgo> Connections
        {
            get
            {
                foreach (var con in this.WireData.Connections)
                {
                    yield return new ConWrapperCurrent(con);
                }
            }
        }

        private bool ChangeConInList(
            string pinName, ConnectionToPartDataCurrent baseCon, IList<IBaseConnectionCurrent> cons)
        {
            bool conFound = false;
            // When baseCon is not in the wire's list, IndexOf gives -1 and the list stays
            // unchanged.
            int index = cons.IndexOf(baseCon);
            if (index >= 0)
            {
                conFound = true;
                // Only the comment id, comment string and PartUId are carried over from baseCon;
                // the name comes from pinName.
                ConnectionToPartDataCurrent newCon =
                    new ConnectionToPartDataCurrent()
                    {
                        CommentId = baseCon.CommentId
                    ,
                        CommentString = baseCon.CommentString
                    ,
                        ConnectionName = pinName
                    ,
                        PartUId = baseCon.PartUId
                    };
                cons.RemoveAt(index);
                cons.Insert(index, newCon);
            }
            return conFound;
        }

        public bool ChangeNameConToNumberedCon(IConCREFPinNumberToPinNameAlgo con, string pinName)
        {
            bool error = false;
            // Any other implementation of the interface skips the search and is treated as not
            // found.
            if (con is ConWrapperCurrent)
            {
                var castedCon = (ConnectionToPartDataCurrent)((ConWrapperCurrent)con).Con;
                error  = ChangeConInList(pinName, castedCon, this.WireData.Connections);
            }
            if (!error)
            {
                error = false;
                NetBase.ErrorFeedback.LogPartError(
                    ErrorKind.RequestedConnectionDoesNotExistAtPart
                , null);
            }

            // The method returns true in every case, found or not; a missing connection shows only
            // as the logged part error.
            return true;
        }
    }
}
