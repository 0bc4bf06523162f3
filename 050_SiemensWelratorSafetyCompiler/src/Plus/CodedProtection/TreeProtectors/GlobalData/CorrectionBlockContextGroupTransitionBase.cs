/*
 * Abstract base for transitions of correction block context groups. The sealed Transform finds the
 * jump group matched to the correction group in the same block and fetches the jump label
 * correction state registered for it. It then hands that state to the typed Transform of the
 * subclass. Two helpers are offered to subclasses: one groups global values by data block, and one
 * builds a linked chain from a correction link through data block entries to member entries. Each
 * member entry in that chain is registered with the jump state as potentially to be disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData 
{
    internal abstract class CorrectionBlockContextGroupTransitionBase<TJumpVariableContextState> : GlobalContextGroupTransitionBase<ICorrectionBlockContextGroup> where TJumpVariableContextState : class, IJumpLabelVariableWriteContextState 
    {
        /// <summary>
        /// Subclass hook; it gets the jump state already resolved by the sealed Transform, with the
        /// arguments in a different order from the base method.
        /// </summary>
        protected abstract void Transform(
          ICorrectionBlockContextGroup correctionBlockContextGroup,
          IGlobalFProgramCallContext callContext,
          IVariableContextState variableContextState,
          TJumpVariableContextState jumpVariableContextState);

        protected CorrectionBlockContextGroupTransitionBase(
          Func<IGlobalContextGroup, bool> handlesContextGroup,
          IGlobalTreeFactory globalTreeFactory,
          IInterfaceValueFactory interfaceValueFactory,
          ICodedTree codedTree)
          : base(handlesContextGroup, globalTreeFactory, interfaceValueFactory, codedTree) 
        {
        }

        protected sealed override void Transform(
          IVariableContextState variableContextState,
          IBlockContextGroup blockContextGroup,
          IGlobalFProgramCallContext callContext,
          ICorrectionBlockContextGroup correctionBlockContextGroup) 
        {
            if(variableContextState == null)
                throw new ArgumentNullException(nameof(variableContextState));
          // The jump group comes from the base helper for group type GLOBAL_CONTEXT_JUMP within
          // the same block context group. Its registered correction state is then fetched from the
          // variable context state as TJumpVariableContextState.
          IJumpGlobalContextGroup matchingSectionFor =
            GetLabelNameMatchingSectionFor<ICorrectionBlockContextGroup, IJumpGlobalContextGroup>(
            correctionBlockContextGroup, GlobalContextGroupType.GLOBAL_CONTEXT_JUMP, blockContextGroup);
          TJumpVariableContextState registeredJumpLabelCorrection =
                variableContextState.GetRegisteredJumpLabelCorrectionContextState<TJumpVariableContextState>(
            matchingSectionFor, callContext);
          this.Transform(correctionBlockContextGroup, callContext, variableContextState,
            registeredJumpLabelCorrection);
        }

        /// <summary>
        /// Groups values by DataBlock, with blocks in order of first appearance: for values a and c
        /// in DB1 and b in DB2 the result is (DB1, a c) then (DB2, b). Each group is a lazy Where
        /// over the passed collection, so it reflects the collection as it is when enumerated.
        /// </summary>
        protected IEnumerable<Tuple<IFDataBlock, IEnumerable<IEvtalinbleValue>>> GetDataBlockSortedGlobalValues(
          ICollection<IEvtalinbleValue> allGlobalContextEcept) 
        {
          List<Tuple<IFDataBlock, IEnumerable<IEvtalinbleValue>>> blockSortedGlobalValues =
            new List<Tuple<IFDataBlock, IEnumerable<IEvtalinbleValue>>>();
          foreach (IFDataBlock dataBlock in allGlobalContextEcept.Select<IEvtalinbleValue, IFDataBlock>(
                    (Func<IEvtalinbleValue, IFDataBlock>)(t => t.DataBlock)).Distinct<IFDataBlock>()) 
          {
            blockSortedGlobalValues.Add(new Tuple<IFDataBlock, IEnumerable<IEvtalinbleValue>>(dataBlock,
              allGlobalContextEcept.Where<IEvtalinbleValue>((Func<IEvtalinbleValue, bool>)(t =>
                    t.DataBlock == dataBlock))));
          }
          return blockSortedGlobalValues;
        }

        protected void BuildCorrectionBlockDataStructure(
          TJumpVariableContextState jumpVariableContextState,
          ICorrectionBlockContextGroup correctionBlockContextGroup,
          IGlobalFProgramCallContext callContext,
          IEnumerable<Tuple<IFDataBlock, IEnumerable<IEvtalinbleValue>>> allDataBlockWithGlobalsToCorrect,
          Func<IEvtalinbleValue, ICalculationFormulaContext> creator) 
        {
          List<ICorrectionDataMemberEntry> allDataMemberEntries = new List<ICorrectionDataMemberEntry>();
          List<ICorrectionDataBlockEntry> dataBlockEntryList = new List<ICorrectionDataBlockEntry>();
          foreach (Tuple<IFDataBlock, IEnumerable<IEvtalinbleValue>> workToCorrect in allDataBlockWithGlobalsToCorrect) 
          {
            ICorrectionDataBlockEntry correctionDataBlockEntry = this.GlobalTreeFactory.CreateCorrectionDataBlockEntry(workToCorrect.Item1, this.GlobalTreeFactory.CreateCorrectionDataMemberNextEntry());
            // The block entry added before, if any, is linked to this one, so the block entries
            // form a chain in input order.
            ICorrectionDataBlockEntry correctionDataBlockEntry1 = dataBlockEntryList.LastOrDefault();
            if (correctionDataBlockEntry1 != null)
                correctionDataBlockEntry1.NextEntry = correctionDataBlockEntry;
            dataBlockEntryList.Add(correctionDataBlockEntry);
            IList<ICorrectionDataMemberEntry> dataMemberEntriesPerDb = this.GetDataMemberEntriesPerDb(jumpVariableContextState, workToCorrect.Item2, creator);
            allDataMemberEntries.AddRange(dataMemberEntriesPerDb);
            correctionDataBlockEntry.AddRange(dataMemberEntriesPerDb);
            // The block's head member entry points at its first member entry, or at null when the
            // block brought no values.
            correctionDataBlockEntry.FirstDataMemberEntry.NextEntry = dataMemberEntriesPerDb.FirstOrDefault();
          }
          IGlobalFProgramJumpLabelCorrectionLink correctionDataBlocks = this.GlobalTreeFactory.CreateGlobalFProgramJumpLabelCorrectionLink(correctionBlockContextGroup, allDataMemberEntries, dataBlockEntryList);
          // With no blocks the link's next entry is null, and the link is still added to the call
          // context.
          correctionDataBlocks.NextEntry = dataBlockEntryList.FirstOrDefault();
          callContext.Add(correctionDataBlocks);
        }

        /// <summary>
        /// Calls creator once per global to build its member entry and registers each entry with
        /// the jump state's manipulation as potentially to be disabled. It also chains each entry
        /// to the one created after it.
        /// </summary>
        private IList<ICorrectionDataMemberEntry> GetDataMemberEntriesPerDb(
          TJumpVariableContextState jumpVariableContextState,
          IEnumerable<IEvtalinbleValue> globals,
          Func<IEvtalinbleValue, ICalculationFormulaContext> creator) 
        {
          List<ICorrectionDataMemberEntry> memberEntriesPerDb =
            new List<ICorrectionDataMemberEntry>();
          foreach (IEvtalinbleValue global in globals) 
          {
            ICorrectionDataMemberEntry correctionDataMemberEntry =
              this.GlobalTreeFactory.CreateCorrectionDataMemberEntry(creator(global), global,
                this.GlobalTreeFactory.CreateCorrectionDataMemberNextEntry());
            jumpVariableContextState.ClosedAllowedVariableContextStateManipulation
              .RegisterPotentiallyToBeDisabled(correctionDataMemberEntry.GlobalValue,
                correctionDataMemberEntry);
            ICorrectionDataMemberEntry memberEntry = memberEntriesPerDb.LastOrDefault<ICorrectionDataMemberEntry>();
            if (memberEntry != null)
                memberEntry.NextEntry = correctionDataMemberEntry;
            memberEntriesPerDb.Add(correctionDataMemberEntry);
          }
          return (IList<ICorrectionDataMemberEntry>) memberEntriesPerDb;
        }
    }
}
