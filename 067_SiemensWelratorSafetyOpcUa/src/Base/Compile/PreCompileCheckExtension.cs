/*
 * Registers the OPC UA pre-compile condition checks; the only check supplied is the one that
 * aborts when OPC UA is used on a CPU in a safety unit environment.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Defines method to register pre compile check extensions.
    /// </summary>
    internal class PreCompileCheckExtension :
        AbstractDlc,
        IPreCompileCheckExtension,
        ISafetyExtension
    {

        private PreCompileCheckExtension()
        {
        }

        protected override void OnPostAttach()
        {
        }

        /// <summary>
        /// Iterator method: a new IsSafetyUnitUsedCheck bound to the given feedback is created each
        /// time the sequence is enumerated.
        /// </summary>
        public IEnumerable<IPreCompileConditionCheck> GetPreCompileExtensionChecks(ICompileFeedback compileFeedback)
        {
            yield return new IsSafetyUnitUsedCheck(compileFeedback);
        }
    }
}
