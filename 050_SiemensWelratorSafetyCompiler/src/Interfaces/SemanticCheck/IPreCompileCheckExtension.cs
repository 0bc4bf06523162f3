/*
 * Extends the safety extension contract so that an extension supplies pre-compile condition
 * checks, built with the compile feedback passed in.
 */
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    internal interface IPreCompileCheckExtension : ISafetyExtension
    {
        IEnumerable<IPreCompileConditionCheck> GetPreCompileExtensionChecks(ICompileFeedback compileFeedback);
    }
}
