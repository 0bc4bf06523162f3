/*
 * Instruction-part decorator that renumbers its part UId during UId repair and moves the
 * cross-reference location of the instruction's ident along with it. It works like the call-part
 * variant but follows InstructionIdentRefId. It reads the compile unit, ident manager and ident
 * info from the owning NetRepairUIdCurrent, and the casts throw if the net is of another type.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DecoratorBDo.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current.Implementation
{
    internal class InstructionPartRepairUIdCurrent : InstructionPartBaseCurrent, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        public InstructionPartRepairUIdCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }

        private PlcLanguages.BlockLogic.Compiler.IIdentInfo IdentInfo
        {
            get { return ((NetRepairUIdCurrent)NetBase).IdentInfo; }
        }

        //IUpdateUIdAlgo ==========================================================================================================
        public bool UpdateUId(int oldUId, int newUId)
        {
            bool ok = true;
            // This reads as (UId set and equal to oldUId) or UId unset. An unset part is always
            // given newUId, and a part with a different UId is skipped with true returned.
            if (PartData.UId.HasValue && (PartData.UId.Value == oldUId) || !PartData.UId.HasValue)
            {
                PartData.UId = newUId;
                if (InstructionData.InstructionIdentRefId.HasValue)
                {
                    int netID = ((NetRepairUIdCurrent)NetBase).CompileUnit.RefID;
                    IIdentManager identManager = ((NetRepairUIdCurrent)NetBase).IdentManager;
                    int identRefId = InstructionData.InstructionIdentRefId.Value;
                    // The ident update runs only after the part UId has been set. Its false result
                    // is folded into ok and does not undo the new part UId.
                    ok &= ReferenceRepairUIdCurrent.UpdateUIdOfIdent(IdentInfo, NetBase.ErrorFeedback, netID, identManager, identRefId, oldUId, newUId);
                }
            }
            return ok;
        }

        public bool UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            bool ok = true;
            // Unset UIds look up key 0. For example, map {0→9} gives an unset part UId 9 through
            // the single-pair overload.
            int oldUId = PartData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(oldUId))
            {
                ok &= UpdateUId(oldUId, oldToNewUId[oldUId]);
            }
            return ok;
        }
    }
}
