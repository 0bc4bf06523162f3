using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    /// <summary>
    /// Performs the subwiring of the jump correction.
    /// </summary>
    internal interface IJumpCorrectionWiring
    {
        /// <summary>
        /// Wire the jump corrections. The targets (skipped OB instructions).
        /// </summary>
        /// <param name="dCorrMacro">The dCorr macro</param>
        /// <param name="evtalinble">The parent IBlockEvtalinble</param>
        /// <param name="startState">The D-Corr start sub state.</param>
        /// <param name="endState">The D-Corr end sub state.</param>
        /// <param name="allSkippedCalls">all calls to skip with local jumps being applied</param>
        /// <param name="jump">The jump calculation which is used to decide if we want to jump.</param>
        void Wire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, IDCorrSubState startState, IDCorrSubState endState, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump);

        /// <summary>
        /// Wire a D correction (monitoring) instruction for a direct access.
        /// </summary>
        /// <param name="dCorrMacro">The D-Correction macro</param>
        /// <param name="evtalinble">The parent IBlockEvtalinble</param>
        /// <param name="jump">The jump calculation which is used to decide if we want to jump.</param>
        void Wire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump);
    }
}
