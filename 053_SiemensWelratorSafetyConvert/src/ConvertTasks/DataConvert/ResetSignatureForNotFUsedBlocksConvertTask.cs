/*
 * Clears stored signatures of plain-role F-blocks that are not used in the F-program, on F-CPUs
 * whose type information reports IsPlus. Run filters the blocks of the failsafe program and then
 * handles each match in two steps. It zeroes the functional signature in the block info when that
 * info exists. It also zeroes the BlockChecksum expando attribute when that is set and nonzero.
 * Non-F CPUs and non-Plus F-CPUs are left untouched.
 */
using System.Linq;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class ResetSignatureForNotFUsedBlocksConvertTask : BaseConvertTask<MainConvertContext>
    {
        public override void Run()
        {
            if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
            {
                // A block qualifies only if it has a block extension with role tPlainBlock and
                // UsedInFProgram is false. Checking HasBlockExtension first means blocks without
                // an extension are skipped instead of reading FBlockExtension.
                foreach (var idb in AllFBlocks.Where(fBlock => IsPlainBlock(fBlock) && !fBlock.UsedInFProgram))
                {
                    ResetSignatures(idb);
                }
            }
        }

        private IEnumerable<IFBlock> AllFBlocks
        {
            get { return Context.FCpu.FailsafeProgram.GetAllFBlocks(); }
        }

        private void ResetSignatures(IFBlock fBlock)
        {
            ICoreObject fBlockCoreObject = fBlock.ExtractEncapsulatedCoreObject();

            ResetFunctionalSignature(fBlockCoreObject);
            ResetSplBlockChecksum(fBlock);
        }

        private void ResetFunctionalSignature(ICoreObject fBlockCoreObject)
        {
            ICoreObject blockInfo;
            if (TryGetFBlockInfo(fBlockCoreObject, out blockInfo))
            {
                // Blocks with no block info are skipped by TryGetFBlockInfo, so only existing info
                // objects get FunctionalSignature set to 0.
                blockInfo.GetAttributeSet<IFBlockInfoExtension>().FunctionalSignature = 0;
            }
        }

        private void ResetSplBlockChecksum(IFBlock fBlock)
        {
            IGenericAttributeSet genericAttributeSet = fBlock.ExpandoInformationData;
            object blockChacksumValueObject = genericAttributeSet.GetAttribute("BlockChecksum");
            // A missing attribute (null) or a value already 0 causes no write. Any other value,
            // say 1234, is overwritten with 0.
            if (blockChacksumValueObject != null && (int)blockChacksumValueObject != 0)
            {
                genericAttributeSet.SetAttribute("BlockChecksum", 0);
            }
        }

        private bool TryGetFBlockInfo(ICoreObject fBlock, out ICoreObject blockInfo)
        {
            // HasBlockInfo guards the GetBlockInfo call, and the non-null result doubles as the
            // success flag.
            blockInfo = fBlock.HasBlockInfo() ? fBlock.GetBlockInfo() : null;
            return blockInfo != null;
        }

        private bool IsPlainBlock(IFBlock fBlock)
        {
            return fBlock.HasBlockExtension && fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.tPlainBlock;
        }
    }
}
