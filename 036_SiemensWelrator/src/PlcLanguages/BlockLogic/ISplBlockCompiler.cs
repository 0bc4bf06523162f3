/*
 * Declares one call that compiles a block, with an optional feedback context and an optional
 * dependency update.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ISplBlockCompiler
    {
        bool Compile(IBlock block, IFeedbackContext context = null, bool updateDependencies = true);
    }
}
