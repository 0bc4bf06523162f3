/*
 * Adapts a call part to the pin-name-to-number algorithm. It exposes the block interface reference
 * and the part's negated and invisible connections as wrappers, and lets the algorithm replace one
 * of them in place with a numbered connection. The algorithm reads wrappers from the two
 * enumerations and later hands one back; the call part unwraps it and searches the same underlying
 * lists. A wrapper therefore only matches while its connection object is still in one of those
 * lists.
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
    internal class CallPartCREFPinNameToPinNumberV12 : CallPartBaseV12, ICallPartCREFPinNameToPinNumberAlgo
    {
        public CallPartCREFPinNameToPinNumberV12(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
            : base (netBase, createCallPartExchangeToDecorate)
        {
        }

        int? ICallPartCREFPinNameToPinNumberAlgo.BlockInterfaceInfoIdentRefId
        {
            get
            {
                return CallPartData.BlockInterfaceInfoIdentRefId;
            }
        }

        /// <summary>
        /// Lazy: a new ConWrapperV12 is created at each enumeration step, so two enumerations give
        /// distinct wrapper objects around the same connections.
        /// </summary>
        IEnumerable<IConCREFPinNameToPinNumberAlgo> ICallPartCREFPinNameToPinNumberAlgo.NegatedConnections
        {
            get
            {
                foreach (var con in PartData.NegatedConnections)
                {
                    yield return new ConWrapperV12(con);
                }
            }
        }
        
        IEnumerable<IConCREFPinNameToPinNumberAlgo> ICallPartCREFPinNameToPinNumberAlgo.InvisibleConnections
        {
            get
            {
                foreach (var con in PartData.InvisibleConnections)
                {
                    yield return new ConWrapperV12(con);
                }
            }
        }

        /// <summary>
        /// Replaces baseCon at its current index with a ConnectionToCallPartParameterDataV12 that
        /// keeps the comment id, comment text and part UId, and holds the pin number as decimal
        /// text, e.g. 3 becomes "3". Removing and inserting at the same index keeps the list order.
        /// Returns false and leaves the list unchanged if IndexOf does not find baseCon.
        /// </summary>
        private bool ChangeConInList(int pinNumber, ConnectionToPartDataV12 baseCon, IList<ConnectionToPartDataV12> cons)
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
        /// Looks in the negated list first, then the invisible list, and stops at the first hit. A
        /// failed match is logged and the method returns false.
        /// </summary>
        public bool ChangeNameConToNumberedCon(IConCREFPinNameToPinNumberAlgo con, int pinNumber)
        {
            var ret = false;
            if (con is ConWrapperV12)
            {
                // The wrapped connection must be a ConnectionToPartDataV12, because any other
                // IBaseConnectionV12 makes this cast throw. Wrappers of other classes skip the
                // search and go straight to the logged failure.
                var baseCon = (ConnectionToPartDataV12)((ConWrapperV12)con).Con;
                ret = ChangeConInList(pinNumber, baseCon, PartData.NegatedConnections) || ChangeConInList(pinNumber, baseCon, PartData.InvisibleConnections);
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
