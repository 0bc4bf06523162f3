using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
    /// <summary>
    /// A service for classic safety blocks reference management.
    /// </summary>
    internal partial class ClassicCompilerFlagService : CompilerFlagServiceBase
    {
        /// <summary>
        /// Intentionally empty, so certification flags of classic blocks are left as they were.
        /// </summary>
        protected override void OnSetNotCertificationRelevantInFProgram(IFProgram failsafeProgram)
        {
            //nothing to do with classic 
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
        /// Registered blocks are flagged as used; the others keep the flag the reset left them.
        /// </summary>
        protected override void OnExecuteRegisteredSetUsedInFProgram(IFCpu fCpu)
        {
            foreach (IOfflineBlockBase block in RegisteredBlocksToSetUsedInFProgram)
            {
                SetUsedInFProgram(block, true);
            }
        }
    }
}
