/*
 * Base for detector data that keeps the current block and the inside-call flag. ResetCurrents
 * clears both and then calls OnResetCurrents, so derived data can clear its own state in the same
 * step.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal abstract class CommonDetectorData : ICommonDetectorData
    {
        protected CommonDetectorData()
        {
        }

        public IInstructionBlock CurrentBlock { get; set; }

        public bool IsInsideCallInstruction { get; set; }

        public void ResetCurrents()
        {
            this.CurrentBlock = null;
            this.IsInsideCallInstruction = false;
            this.OnResetCurrents();
        }

        /// <summary>
        /// Runs last in ResetCurrents; derived classes clear their per-block state here.
        /// </summary>
        protected abstract void OnResetCurrents();
    }
}
