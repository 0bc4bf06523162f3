/*
 * Exposes a V12 call part and its connections to the pin-number-to-pin-name algorithm. Negated and
 * invisible connections of the part data are handed out wrapped in ConWrapperCurrentV12, and the
 * algorithm passes one of these wrappers back to ChangeNumberedConToNamedCon together with a pin
 * name. That method unwraps it, finds the same connection in the negated or the invisible list and
 * replaces it in place with a named connection. When neither list holds it, the error goes to the
 * net's feedback.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.V12.Impl
{
    #region class CallPartCREFPinNumberToPinNameV12

    internal class CallPartCREFPinNumberToPinNameV12 : CallPartBaseV12, ICallPartCREFPinNumberToPinNameAlgo
    {
        #region constructor
        public CallPartCREFPinNumberToPinNameV12(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
            : base(netBase, createCallPartExchangeToDecorate)
        { }
        #endregion

        #region ICallPartCREFPinNumberToPinNameAlgo

        /// <summary>
        /// Explicit implementation, so the ident reference is seen only through the algorithm
        /// interface; it is read straight from the call part data.
        /// </summary>
        int? ICallPartCREFPinNumberToPinNameAlgo.BlockInterfaceInfoIdentRefId
        {
            get { return CallPartData.BlockInterfaceInfoIdentRefId; }
        }

        /// <summary>
        /// Each enumeration reads the list afresh and creates new wrappers, so wrappers from two
        /// enumerations are different objects around the same connection.
        /// </summary>
        public IEnumerable<IConCREFPinNumberToPinNameAlgo> NegatedConnections
        {
            get
            {
                foreach (IBaseConnectionV12 connection in PartData.NegatedConnections)
                    yield return new ConWrapperCurrentV12(connection);
            }
        }

        public IEnumerable<IConCREFPinNumberToPinNameAlgo> InvisibleConnections
        {
            get
            {
                foreach (IBaseConnectionV12 connection in PartData.InvisibleConnections)
                    yield return new ConWrapperCurrentV12(connection);
            }
        }

        /// <summary>
        /// Looks up baseCon in cons with IndexOf and, if found, puts a new connection at the same
        /// index that keeps the comment id, comment text and part UId but takes pinName as its
        /// name, so the list order is unchanged. Returns false and changes nothing when the
        /// connection is not in this list.
        /// </summary>
        private bool ChangeConInList(string pinName, ConnectionToPartDataV12 baseCon, IList<ConnectionToPartDataV12> cons)
        {
            bool ret = false;
            int conIndex = cons.IndexOf(baseCon);
            if (conIndex >= 0)
            {
                ret = true;
                // The replacement is built as a plain ConnectionToPartDataV12, so it keeps no
                // derived type the old entry had; a connection that a wrapper reported as numbered
                // is no longer reported so after the swap.
                ConnectionToPartDataV12 newCon = new ConnectionToPartDataV12() { CommentId = baseCon.CommentId,
                                                                                 CommentString = baseCon.CommentString,
                                                                                 ConnectionName = pinName,
                                                                                 PartUId = baseCon.PartUId };
                cons.RemoveAt(conIndex);
                cons.Insert(conIndex, newCon);
            }

            return ret;
        }

        /// <summary>
        /// The negated list is searched first, and because of || the invisible list is searched
        /// only when the connection was not found there. The wrapped connection must be a
        /// ConnectionToPartDataV12 or the cast throws; a con that is not a ConWrapperCurrentV12
        /// leaves modified false, so the error is logged.
        /// </summary>
        public bool ChangeNumberedConToNamedCon(IConCREFPinNumberToPinNameAlgo con, string pinName)
        {
            bool modified = false;
            if (con is ConWrapperCurrentV12)
            {
                var conOld = ((ConWrapperCurrentV12)con).Con;
                modified = ChangeConInList(pinName, (ConnectionToPartDataV12)conOld, PartData.NegatedConnections) ||
                            ChangeConInList(pinName, (ConnectionToPartDataV12)conOld, PartData.InvisibleConnections);
            }

            // A missing connection is logged as an error, and the method returns false.
            if (!modified)
                NetBase.ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart, null);

            return modified;
        }

        #endregion ICallPartCREFPinNumberToPinNameAlgo
    }
    #endregion

    #region class ConWrapperCurrentV12
    /// <summary>
    /// Adapts any V12 connection to the algorithm's connection view; only connections to parts give
    /// a name and a part UId, all others give null for both.
    /// </summary>
    internal class ConWrapperCurrentV12 : IConCREFPinNumberToPinNameAlgo
    {
        #region constructor

        public ConWrapperCurrentV12(IBaseConnectionV12 con)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            m_Con = con;
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// The wrapped connection itself, which ChangeNumberedConToNamedCon reads back to find it
        /// in the part's lists.
        /// </summary>
        public IBaseConnectionV12 Con { get { return m_Con; } }

        #endregion properties

        #region IConCREFPinNumberToPinNameAlgo

        public string ConnectionName
        {
            get {
                    string name = null;
                    if (m_Con is ConnectionToPartDataV12)
                        name = ((ConnectionToPartDataV12)m_Con).ConnectionName;
                    return name; }
        }

        /// <summary>
        /// True only when the wrapped connection is a ConnectionToCallPartParameterDataV12.
        /// </summary>
        public bool IsNumberedPartConnection
        {
            get { return m_Con is ConnectionToCallPartParameterDataV12; }
        }

        public int? PartUId
        {
            get
            {
                int? ret = null;
                if (m_Con is ConnectionToPartDataV12)
                    ret = ((ConnectionToPartDataV12)m_Con).PartUId;
                return ret;
            }
        }
        #endregion
        #region private fields
        private IBaseConnectionV12 m_Con;
        #endregion
    }
    #endregion
}
