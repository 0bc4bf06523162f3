/*
 * Instruction-part decorator for UId repair: the part's UId is renumbered and, if the instruction
 * refers to an ident through InstructionIdentRefId, that ident's UId is moved from old to new via
 * ReferenceRepairUIdEOM.UpdateUIdOfIdent, using the compile unit RefID, ident manager and ident
 * info of the owning NetRepairUIdEOM. The dictionary overload maps the current UId to its
 * replacement and calls the pair overload.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.Implementation
{
    internal class InstructionPartRepairUIdEOM : InstructionPartBaseEOM, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        public InstructionPartRepairUIdEOM(NetBaseEOM netBase, Func<IExchangeInstructionPartEOM> createInstructionPartExchangeToDecorate) : base(netBase, createInstructionPartExchangeToDecorate)
        {

        }

        private IIdentInfo IdentInfo
        {
            get
            {
                return ((NetRepairUIdEOM) this.NetBase).IdentInfo;
            }
        }

        public bool UpdateUId(int oldUId, int newUId)
        {
            bool returnValue = true;
            // Matches either a part holding oldUId or a part with no UId yet; any other UId makes
            // the call a no-op returning true.
            if ((this.PartData.UId.HasValue && this.PartData.UId.Value == oldUId) || !this.PartData.UId.HasValue)
            {
                this.PartData.UId = newUId;
                if (this.InstructionData.InstructionIdentRefId.HasValue)
                {
                    // The result is false only if the ident update reports failure; the part's UId
                    // has already been set by then.
                    returnValue &= ReferenceRepairUIdEOM.UpdateUIdOfIdent(this.IdentInfo,
                                                                          this.NetBase.ErrorFeedback,
                                                                          ((NetRepairUIdEOM) this.NetBase).CompileUnit.RefID,
                                                                          ((NetRepairUIdEOM) this.NetBase).IdentManager,
                                                                          this.InstructionData.InstructionIdentRefId.Value,
                                                                          oldUId,
                                                                          newUId);
                }
            }
            return returnValue;
        }

        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            bool returnValue = true;
            // A missing UId counts as 0, so such a part is renumbered only when the map has key 0.
            int uIdElement = this.PartData.UId ?? 0;
            if (oldToNewUId.ContainsKey(uIdElement))
            {
                returnValue &= this.UpdateUId(uIdElement, oldToNewUId[uIdElement]);
            }
            return returnValue;
        }
    }
}
