/*
 * Lets a wire take part in UId repair by rewriting both its own UId and the part and reference
 * UIds its connections point to. The single-pair overload handles one change at a time, so it also
 * adjusts connections when the change belongs to another element. The map overload applies a whole
 * renumbering in one pass. Both always return true.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current.Implementation
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;

    internal class WireRepairUIdCurrent : WireBaseCurrent, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        public WireRepairUIdCurrent(
            NetBaseCurrent netBase,
            Func<IExchangeWireCurrent> createWireExchangeToDecorate)
            : base(
                netBase,
                createWireExchangeToDecorate)
        {
        }

        /// <summary>
        /// The wire's own UId changes when it equals oldUId, or when the wire has none and oldUId
        /// is 0, the value RepairUIdAlgo passes for elements that lacked a UId. With oldUId 0 the
        /// connections are skipped, so reference connections whose ReferenceUId is 0 are not
        /// rewritten.
        /// </summary>
        public bool UpdateUId(int oldUId, int newUId)
        {
            if ((oldUId == 0 && !WireData.UId.HasValue) || (WireData.UId.HasValue && oldUId == WireData.UId.Value))
            {
                WireData.UId = newUId;
            }

            if (oldUId != 0)
            {
                foreach (IBaseConnectionCurrent connection in WireData.Connections)
                {
                    // Connections of any other type are left unchanged.
                    if (connection is ConnectionToPartDataCurrent)
                    {
                        ConnectionToPartDataCurrent connToPart = (ConnectionToPartDataCurrent)connection;
                        if (connToPart.PartUId.HasValue)
                        {
                            if (connToPart.PartUId.Value == oldUId)
                            {
                                connToPart.PartUId = newUId;
                            }
                        }
                    }
                    else if (connection is ConnectionToReferenceDataCurrent)
                    {
                        ConnectionToReferenceDataCurrent connToRef = (ConnectionToReferenceDataCurrent)connection;
                        if (connToRef.ReferenceUId == oldUId)
                        {
                            connToRef.ReferenceUId = newUId;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Each value is looked up once in the map, so overlapping entries do not cascade: with
        /// {22: 21, 21: 23} a connection to 22 ends at 21 and one to 21 ends at 23.
        /// </summary>
        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            int thisUId = WireData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(thisUId))
            {
                WireData.UId = oldToNewUId[thisUId];
            }

            foreach (IBaseConnectionCurrent connection in WireData.Connections)
            {
                if (connection is ConnectionToPartDataCurrent)
                {
                    ConnectionToPartDataCurrent connToPart = (ConnectionToPartDataCurrent)connection;
                    // A connection without a part UId is looked up under key 0 and changes only if
                    // the map contains 0.
                    int connUId = connToPart.PartUId.GetValueOrDefault();
                    if (oldToNewUId.ContainsKey(connUId))
                    {
                        connToPart.PartUId = oldToNewUId[connUId];
                    }
                }
                else if (connection is ConnectionToReferenceDataCurrent)
                {
                    ConnectionToReferenceDataCurrent connToRef = (ConnectionToReferenceDataCurrent)connection;
                    int connUId = connToRef.ReferenceUId;
                    if (oldToNewUId.ContainsKey(connUId))
                    {
                        connToRef.ReferenceUId = oldToNewUId[connUId];
                    }
                }
            }

            return true;
        }
    }
}
