/*
 * Call-part decorator taking part in UId repair: it renumbers the part's own UId and, when the
 * call part refers to a block interface ident, also moves that ident's UId from the old to the new
 * value through ReferenceRepairUIdEOM.UpdateUIdOfIdent. The ident info, compile unit and ident
 * manager needed for that come from the owning net, which must be a NetRepairUIdEOM. The
 * dictionary overload looks up the current UId and forwards to the pair overload.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.Implementation
{
    internal class CallPartRepairUIdEOM : CallPartBaseEOM, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        #region constructor
        public CallPartRepairUIdEOM(NetBaseEOM netBase, Func<IExchangeCallPartEOM> createCallPartExchangeToDecorate) : base(netBase, createCallPartExchangeToDecorate)
        {

        }
        #endregion

        #region properties
        private IIdentInfo IdentInfo
        {
            get
            {
                // The cast throws InvalidCastException if NetBase is not a NetRepairUIdEOM.
                return ((NetRepairUIdEOM) this.NetBase).IdentInfo;
            }
        }
        #endregion

        #region methods
        public bool UpdateUId(int oldUId, int newUId)
        {
            bool returnValue = true;
            // A part whose UId is unset is also assigned newUId; a part holding a different UId is
            // left unchanged and the method returns true.
            if ((this.PartData.UId.HasValue && this.PartData.UId.Value == oldUId) || !this.PartData.UId.HasValue)
            {
                this.PartData.UId = newUId;
                if (this.CallPartData.BlockInterfaceInfoIdentRefId.HasValue)
                {
                    returnValue &= ReferenceRepairUIdEOM.UpdateUIdOfIdent(this.IdentInfo,
                                                                          this.NetBase.ErrorFeedback,
                                                                          ((NetRepairUIdEOM) this.NetBase).CompileUnit.RefID,
                                                                          ((NetRepairUIdEOM) this.NetBase).IdentManager,
                                                                          this.CallPartData.BlockInterfaceInfoIdentRefId.Value,
                                                                          oldUId,
                                                                          newUId);
                }
            }
            return returnValue;
        }

        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            bool returnValue = true;
            // An unset UId is looked up as key 0, so a null UId with the map {0: 7} becomes 7.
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
