/*
 * Applies the reference checks to library communication blocks. An instance data block counts when
 * its function block is a library block named in the set and the instance itself is in the
 * Communication group. Referenced instances are taken from library Profile_F blocks that carry an
 * IFCpuComInstanceBlock extension, and multi-instances never count as relevant.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using IFCpuComInstanceBlock = global::Siemens.Welrator.Safety.Interface.FOM.Compatibility.IFCpuComInstanceBlock;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{

    internal class SendRcvDpUsageDetector : ReferenceUsageDetectorBase
    {
        protected override bool IsRelevantIdb(IFInstanceDataBlock fInstanceDataBlock, HashSet<string> relevantBlockNames)
        {
            // HasFunctionBlock is tested first so that FunctionBlock is read only when it exists.
            return fInstanceDataBlock.HasFunctionBlock
                   && fInstanceDataBlock.FunctionBlock.FBlockExtension is IFLibraryBlock
                   && relevantBlockNames.Contains(fInstanceDataBlock.FunctionBlock.Name)
                   && fInstanceDataBlock.FBlockExtension.Group == BlockGroup.Communication;
        }

        protected override bool IsRelevantMultiInstance(IFDataMember miDataMember, HashSet<string> relevantBlockNames)
        {
            // Because this returns false, the base multi-instance pass finds no referenced
            // multi-instances, so every multi-instance candidate is reported as missing.
            return false;
        }

        protected override IEnumerable<IFBlock> GetFobReferencedUserBlocks(IEnumerable<IFBlock> blocksWhichShallReferenceInstance)
        {
            return blocksWhichShallReferenceInstance
                .SelectMany(b => b.UsedReferences(BlockReferenceType.Instance, false).AllUserFBlocks
                    .Where(t => t.FBlockExtension.Origin == BlockOrigin.BlockLibraries && t.FBlockExtension.Role == BlockMainRole.Profile_F)
                    .Select(t=>t.FBlockExtension)
                    .OfType<IFCpuComInstanceBlock>()).Select(t => t.FBlock);
        }
    }
}
