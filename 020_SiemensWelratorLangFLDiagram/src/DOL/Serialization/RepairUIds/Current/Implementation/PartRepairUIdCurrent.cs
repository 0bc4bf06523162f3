/*
 * Plain-part decorator for UId repair. It replaces the part's UId when that UId matches the old
 * value or is unset, and it also offers a map-driven overload. Unlike the call and instruction
 * parts it touches no ident cross-reference, so both overloads always return true.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DecoratorBDo.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current.Implementation
{
    internal class PartRepairUIdCurrent : PartBaseCurrent, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        public PartRepairUIdCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        //IUpdateUIdAlgo ==========================================================================================================
        public bool UpdateUId(int oldUId, int newUId)
        {
            bool ok = true;
            // An unset UId is overwritten whatever oldUId is, while a different set UId is kept.
            if (PartData.UId.HasValue && (PartData.UId.Value == oldUId) || !PartData.UId.HasValue)
            {
                PartData.UId = newUId;
            }
            return ok;
        }

        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            bool ok = true;
            // GetValueOrDefault maps an unset UId to key 0, so a map entry for 0 applies to parts
            // without a UId.
            int oldUId = PartData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(oldUId))
            {
                ok &= UpdateUId(oldUId, oldToNewUId[oldUId]);
            }
            return ok;
        }
    }
}
