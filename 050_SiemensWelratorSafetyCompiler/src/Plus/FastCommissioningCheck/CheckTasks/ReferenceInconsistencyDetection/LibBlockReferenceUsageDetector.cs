/*
 * Variant of the base reference detector for library blocks. An instance counts only if its
 * library block's name is in the requested set, whether it is a single IDB or a multi-instance.
 * The blocks searched are the F-blocks behind the plain-source instance DBs that the given blocks
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal class LibBlockReferenceUsageDetector : ReferenceUsageDetectorBase
    {
        protected override bool IsRelevantIdb(IFInstanceDataBlock fInstanceDataBlock, HashSet<string> relevantBlockNames)
        {
            // The HasFunctionBlock check comes first because FunctionBlock is read in the next two
            // conditions.
            return fInstanceDataBlock.HasFunctionBlock
                   && fInstanceDataBlock.FunctionBlock.FBlockExtension is IFLibraryBlock
                   && relevantBlockNames.Contains(fInstanceDataBlock.FunctionBlock.Name);
        }

        protected override bool IsRelevantMultiInstance(IFDataMember miDataMember, HashSet<string> relevantBlockNames)
        {
            // A multi-instance qualifies only when its data member lies in a plain-source instance
            // DB and its multi-instance block is a library block named in the set. Each Has check
            // guards the property read right after it.
            return miDataMember.HasBlock
                 && miDataMember.Block.HasBlockExtension
                 && miDataMember.Block.BlockExtension is IFPlainSourceInstanceDb
                 && miDataMember.HasMultiInstanceBlock
                 && miDataMember.MultiInstanceBlock.HasBlockExtension
                 && miDataMember.MultiInstanceBlock.BlockExtension is IFLibraryBlock
                 && relevantBlockNames.Contains(miDataMember.MultiInstanceBlock.Name);
        }
        
        protected override IEnumerable<IFBlock> GetFobReferencedUserBlocks(IEnumerable<IFBlock> blocksWhichShallReferenceInstance)
        {
            return blocksWhichShallReferenceInstance.SelectMany(b => b.UsedReferences(BlockReferenceType.Call).AllUserPlainBlocks.
                OfType<IFPlainSourceInstanceDb>().Select(t => t.FBlock));
        }
    }
}
