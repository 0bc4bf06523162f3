/*
 * Adapts a call part so the pin-number-to-pin-name algorithm can read and rewrite its connections.
 * NegatedConnections and InvisibleConnections wrap each connection of the part data in a
 * ConWrapperCurrent. The algorithm hands such a wrapper back to ChangeNumberedConToNamedCon, which
 * unwraps it and replaces the matching connection in place with a copy that carries the pin name.
 * ConWrapperCurrent reports a name and PartUId only for part connections, and flags call-part
 * parameter connections as numbered.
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
    internal
    class CallPartCREFPinNumberToPinNameCurrent
    : CallPartBaseCurrent
    , ICallPartCREFPinNumberToPinNameAlgo
    {
        public
        CallPartCREFPinNumberToPinNameCurrent(
            NetBaseCurrent netBase
        , Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate) : base(
            netBase, createCallPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Explicit implementation, so the value is reachable only through
        /// ICallPartCREFPinNumberToPinNameAlgo; it forwards the call part data's nullable id
        /// unchanged.
        /// </summary>
        int? ICallPartCREFPinNumberToPinNameAlgo.BlockInterfaceInfoIdentRefId
        {
            get
            {
                return this.CallPartData.BlockInterfaceInfoIdentRefId;
            }
        }

        public IEnumerable<IConCREFPinNumberToPinNameAlgo> NegatedConnections
        {
            get
            {
                // Each enumeration creates new wrappers, so wrappers from two passes are different
                // objects; a later change is matched on the wrapped connection, not on the
                // wrapper.
                foreach (var con in PartData.NegatedConnections)
                {
                    yield return new ConWrapperCurrent(con);
                }
            }
        }

        public IEnumerable<IConCREFPinNumberToPinNameAlgo> InvisibleConnections
        {
            get
            {
                foreach (var con in PartData.InvisibleConnections)
                {
                    yield return new ConWrapperCurrent(con);
                }
            }
        }

        private bool ChangeConInList(
            string pinName
        , ConnectionToPartDataCurrent baseCon
        , IList<ConnectionToPartDataCurrent> cons)
        {
            bool conFound = false;
            // IndexOf returns -1 when baseCon is absent, in which case the list is left as it was
            // and false is returned.
            int index = cons.IndexOf(baseCon);
            if (index >= 0)
            {
                conFound = true;
                // A new connection is built from the comment id, comment string and PartUId of
                // baseCon plus the pin name, instead of editing baseCon itself.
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
                // Removing and inserting at the same index keeps the list order; a match at index
                // 2 of five entries leaves the new connection at index 2 and the count at five.
                cons.RemoveAt(index);
                cons.Insert(index, newCon);
            }
            return conFound;
        }

        /// <summary>
        /// The negated list is tried first. Because of the short-circuit, at most one list is
        /// changed. Only the failure is logged, and callers get false when neither list holds it.
        /// </summary>
        public bool ChangeNumberedConToNamedCon(IConCREFPinNumberToPinNameAlgo con, string pinName)
        {
            bool error = false;
            // A connection that is not a ConWrapperCurrent touches no list and goes straight to
            // the logged failure.
            if (con is ConWrapperCurrent)
            {
                var castedCon = (ConnectionToPartDataCurrent)((ConWrapperCurrent)con).Con;
                error = ChangeConInList(pinName, castedCon, PartData.NegatedConnections)
                     || ChangeConInList(pinName, castedCon, PartData.InvisibleConnections);
            }
            if (!error)
            {
                error = false;
                NetBase.ErrorFeedback.LogPartError(
                    ErrorKind.RequestedConnectionDoesNotExistAtPart
                , null);
            }

            return error;
        }
    }

    /// <summary>
    /// Read-only view of one connection for the algorithm; the call part and wire classes unwrap it
    /// through Con to find the original object in their own lists.
    /// </summary>
    internal
    class ConWrapperCurrent : IConCREFPinNumberToPinNameAlgo
    {
        IBaseConnectionCurrent m_Con;

        public
        ConWrapperCurrent(IBaseConnectionCurrent con)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }
            m_Con = con;
        }

        public
        IBaseConnectionCurrent Con
        {
            get { return m_Con; }
        }

        public string ConnectionName
        {
            get
            {
                // Stays null for any connection that is not a ConnectionToPartDataCurrent.
                string name = null;
                var portCon = m_Con as ConnectionToPartDataCurrent;
                if (portCon != null)
                {
                    name = portCon.ConnectionName;
                }
                return name;
            }
        }

        public bool IsNumberedPartConnection
        {
            get
            {
                // True only when the wrapped object is a ConnectionToCallPartParameterDataCurrent
                // or a subtype of it.
                return this.m_Con is ConnectionToCallPartParameterDataCurrent;
            }
        }

        public int? PartUId
        {
            get
            {
                // Like ConnectionName, this stays null unless the wrapped object is a
                // ConnectionToPartDataCurrent.
                int? partUId = null;
                var portCon = m_Con as ConnectionToPartDataCurrent;
                if (portCon != null)
                {
                    partUId = portCon.PartUId;
                }
                return partUId;
            }
        }
    }
}
