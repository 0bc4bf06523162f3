/*
 * Applies block flags for plus CPUs. It marks each block of a failsafe program as certification
 * relevant or not, and it writes UsedInFProgram for every CPU block from the registered set: true
 * for registered blocks and false for all others.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
    /// <summary>
    /// A service for plus safety blocks reference management.
    /// </summary>
    internal class PlusCompilerFlagService : CompilerFlagServiceBase
    {
        protected override void OnSetNotCertificationRelevantInFProgram(IFProgram failsafeProgram)
        {
            foreach (IFBlock block in failsafeProgram.GetAllFBlocks())
            {
                bool isFDB = block.FBlockExtension.Role == FBlockExtensions.BlockMainRole.AssociatedFBlock;
                bool isStandardMonitor = block.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Monitor && block.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Library;
                bool isExternalBlock = block.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Other && block.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Library;
                bool isCopyOfFDb = block.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Other && block.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Internal;
                // Because && binds tighter than ||, a block is not relevant in two cases. The
                // first is when it matches none of the four cases above (associated block, library
                // monitor, library Other, internal Other) and has none of the Fchk, Fctrl, Fsignal
                // or Ftemp names. The second is when it is named CloneFDbData or Compare, whatever
                // its role. Example: a library Monitor block is relevant unless it is named
                // CloneFDbData or Compare.
                if (!(isFDB || isStandardMonitor || isExternalBlock || isCopyOfFDb) &&
                     block.FBlockExtension.BlockName != FBlockExtensions.BlockName.Fchk &&
                     block.FBlockExtension.BlockName != FBlockExtensions.BlockName.Fctrl &&
                     block.FBlockExtension.BlockName != FBlockExtensions.BlockName.Fsignal &&
                     block.FBlockExtension.BlockName != FBlockExtensions.BlockName.Ftemp ||
                     (block.FBlockExtension.BlockName == FBlockExtensions.BlockName.CloneFDbData ||
                      block.FBlockExtension.BlockName == FBlockExtensions.BlockName.Compare))
                {
                    block.RelevantForCertification = false;
                }
                else
                {
                    block.RelevantForCertification = true;
                }
            }
        }

        protected override void OnResetUsedInFProgram(IFCpu fCpu)
        {
            foreach (IOfflineBlockBase block in fCpu.ProgamBlockFolder.BlocksDeep)
            {
                block.UsedInFProgram = false;
            }
        }

        protected override bool OnRegisterSetUsedInFProgram(IOfflineBlockBase fBlock)
        {
            return RegisteredBlocksToSetUsedInFProgram.Add(fBlock);
        }

        /// <summary>
        /// Unlike the classic service, this walks every block and also turns the flag off, so the
        /// result does not depend on an earlier reset.
        /// </summary>
        protected override void OnExecuteRegisteredSetUsedInFProgram(IFCpu fCpu)
        {
            foreach (var offlineBlockBase in fCpu.GetAllBlocks())
            {
                bool turnedOn = RegisteredBlocksToSetUsedInFProgram.Contains(offlineBlockBase);
                SetUsedInFProgram(offlineBlockBase, turnedOn);
            }
        }
    }
}
