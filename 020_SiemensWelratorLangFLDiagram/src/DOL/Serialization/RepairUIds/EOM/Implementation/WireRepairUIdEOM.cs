/*
 * Wire decorator for EOM UId repair. Besides renumbering its own UId, it rewrites every connection
 * end that names a renamed part or reference. This keeps the wire's ends pointing at elements
 * whose UIds were changed. Both overloads always return true.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DecoratorBDo.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.Implementation
{
    internal class WireRepairUIdEOM : WireBaseEOM, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        public WireRepairUIdEOM(NetBaseEOM netBase, Func<IExchangeWireEOM> createWireExchangeToDecorate)
            : base(netBase, createWireExchangeToDecorate)
        {
        }

        //IUpdateUIdAlgo ==========================================================================================================
        public bool UpdateUId(int oldUId, int newUId)
        {
            // The wire's own UId is replaced when it equals oldUId, or when it is unset and oldUId
            // is 0. An unset wire UId is left alone for any other oldUId, unlike the part
            // decorators.
            if ((oldUId == 0 && !WireData.UId.HasValue) || (WireData.UId.HasValue && oldUId == WireData.UId.Value))
            {
                WireData.UId = newUId;
            }

            // The connections are checked even when the wire's own UId did not match, because the
            // connection ends hold the part and reference UIds, not the wire's own UId.
            foreach (IBaseConnectionCurrent connection in WireData.Connections)
            {
                if (connection is ConnectionToPartDataCurrent)
                {
                    ConnectionToPartDataCurrent connectionToPart = (ConnectionToPartDataCurrent)connection;
                    // A connection without a part UId is never matched, even when oldUId is 0.
                    if (connectionToPart.PartUId.HasValue)
                    {
                        if (connectionToPart.PartUId.Value == oldUId)
                        {
                            connectionToPart.PartUId = newUId;
                        }
                    }
                }
                else if (connection is ConnectionToReferenceDataCurrent)
                {
                    ConnectionToReferenceDataCurrent connectionToReference = (ConnectionToReferenceDataCurrent)connection;
                    // ReferenceUId is compared directly. For example, old 4 and new 9 turn
                    // ReferenceUId 4 into 9.
                    if (connectionToReference.ReferenceUId == oldUId)
                    {
                        connectionToReference.ReferenceUId = newUId;
                    }
                }
            }
            return true;
        }

        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            // An unset wire UId looks up key 0. For example, {0→6} gives it UId 6.
            int oldUId = WireData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(oldUId))
            {
                WireData.UId = oldToNewUId[oldUId];
            }

            foreach (IBaseConnectionCurrent connection in WireData.Connections)
            {
                if (connection is ConnectionToPartDataCurrent)
                {
                    ConnectionToPartDataCurrent connectionToPart = (ConnectionToPartDataCurrent)connection;
                    // Unset part UIds also read as 0 here, so a map entry for 0 sets them. The
                    // single-pair overload, by contrast, never touches an unset PartUId.
                    int oldUIdConnection = connectionToPart.PartUId.GetValueOrDefault();
                    if (oldToNewUId.ContainsKey(oldUIdConnection))
                    {
                        connectionToPart.PartUId = oldToNewUId[oldUIdConnection];
                    }
                }
                else if (connection is ConnectionToReferenceDataCurrent)
                {
                    ConnectionToReferenceDataCurrent connectionToReference = (ConnectionToReferenceDataCurrent)connection;
                    int oldUIdConnection = connectionToReference.ReferenceUId;
                    if (oldToNewUId.ContainsKey(oldUIdConnection))
                    {
                        connectionToReference.ReferenceUId = oldToNewUId[oldUIdConnection];
                    }
                }
            }
            return true;
        }
    }
}
