/*
 * Plain part decorator for UId repair; unlike the call and instruction parts it has no ident to
 * update, so only PartData.UId is renumbered. Both overloads always return true.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.Implementation
{
    internal class PartRepairUIdEOM : PartBaseEOM, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        #region constructor
        public PartRepairUIdEOM(NetBaseEOM netBase, Func<IExchangePartEOM> createPartExchangeToDecorate) : base(netBase, createPartExchangeToDecorate)
        {

        }
        #endregion

        #region methods
        public bool UpdateUId(int oldUId, int newUId)
        {
            bool returnValue = true;
            // Assigns newUId when the part holds oldUId or has no UId; otherwise nothing changes.
            if ((this.PartData.UId.HasValue && this.PartData.UId.Value == oldUId) || !this.PartData.UId.HasValue)
            {
                this.PartData.UId = newUId;
            }
            return returnValue;
        }

        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            bool returnValue = true;
            // Unset UIds are looked up as 0; UId 3 with the map {3: 9} becomes 9, while UId 4 with
            // that map stays 4.
            int uIdElement = this.PartData.UId ?? 0;
            if (oldToNewUId.ContainsKey(uIdElement))
            {
                returnValue &= this.UpdateUId(uIdElement, oldToNewUId[uIdElement]);
            }
            return returnValue;
        }
        #endregion
    }
}
