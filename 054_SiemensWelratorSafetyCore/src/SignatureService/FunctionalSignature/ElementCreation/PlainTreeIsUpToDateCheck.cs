/*
 * Tells whether a built tree still matches the program's FEtLI wiring. SetCurrentState records
 * whether any runtime group has an FEtLI instance with a caller. IsTreeUpToDate is true only after
 * that call, and only while the recorded flag still matches the program passed in.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System.Linq;
    using Interface.FOM;

    internal class PlainTreeIsUpToDateCheck : IPlainTreeIsUpToDateCheck
    {
        private bool m_FetLiIsWired;
        private bool m_Initialized;

        public void SetCurrentState(IFProgram fProgram)
        {
            m_FetLiIsWired = GetFetLiState(fProgram);
            m_Initialized = true;
        }

        public bool IsTreeUpToDate(IFProgram fProgram)
        {
            // Before SetCurrentState this is always false, whatever the program state.
            return m_Initialized && m_FetLiIsWired == GetFetLiState(fProgram);
        }

        private bool GetFetLiState(IFProgram fProgram)
        {
            return fProgram.Runtimegroups.Any(HasCalledFetLi);
        }

        private bool HasCalledFetLi(IFRuntimegroup runtimegroup)
        {
            IFRuntimegroupFrameLogicBlocks frameLogicBlocks = runtimegroup.FrameLogicBlocks;
            // The && order means FEtLIInstance is read only when the group reports having one.
            return frameLogicBlocks.HasFEtLIInstance && frameLogicBlocks.FEtLIInstance.HasCaller;
        }
    }
}
