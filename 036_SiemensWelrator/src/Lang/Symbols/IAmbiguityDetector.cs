using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.GlobalResources;

namespace Siemens.Welrator.Lang.Symbols
{
    /// <summary>
    /// Helper class for checking ambiguities
    /// </summary>
    public interface IAmbiguityDetector
    {
        /// <summary>
        /// Checks if the block interface of all code blocks that are involved in ambiguities have changed since the last successful symbol resolution.        
        /// If yes the symbols are resolved again.
        /// Reports all ambiguities that are present in the block interfaces that are involved in ambiguities to the user.
        /// </summary>
        /// <param name="target">target to be checked</param>
        /// <param name="compileScope">CompileScope of the symbol resolution to check</param>
        /// <param name="feedbackContext">FeedbackContext to report messages to</param>
        /// <param name="getOrCreateGeneralErrorsMessageCell">Message cell to use to report errors that can not be attributed to specific blocks</param>
        void CheckForAmbiguities(ISplSwTarget target, CompileScope compileScope, IFeedbackContext feedbackContext, Func<IMessageCell> getOrCreateGeneralErrorsMessageCell);
    }
}
