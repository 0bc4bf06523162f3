/*
 * Specializes the reference usage detector for communication blocks. An instance data block is
 * relevant only if it has a function block with an ICommunicationCoverSchema extension whose name
 * is in the given set. Multi-instances are never relevant. The referenced instances are the
 * instance data blocks reached through function calls from the given blocks.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal class FCommunicationBlockReferenceUsageDetector : ReferenceUsageDetectorBase
    {
        protected override bool IsRelevantIdb(IFInstanceDataBlock fInstanceDataBlock, HashSet<string> relevantBlockNames)
        {
            return fInstanceDataBlock.HasFunctionBlock && fInstanceDataBlock.FunctionBlock.FBlockExtension is ICommunicationCoverSchema && relevantBlockNames.Contains(fInstanceDataBlock.FunctionBlock.Name);
        }

        protected override bool IsRelevantMultiInstance(IFDataMember miDataMember, HashSet<string> relevantBlockNames)
        {
            // Always false, so communication blocks count only through instance data blocks and
            // never as multi-instances.
            return false;
        }

        protected override IEnumerable<IFBlock> GetFobReferencedUserBlocks(IEnumerable<IFBlock> blocksWhichShallReferenceInstance)
        {
            return blocksWhichShallReferenceInstance.SelectMany(b => b.UsedReferences(BlockReferenceType.FunctionCall, false).AllFBlocksFor(false).OfType<IFInstanceDataBlock>());
        }
    }
}
