using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ProgressService;

namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Services
{
    /// <summary>
    /// Interface declaration of Safety Compile support management factory.
    /// </summary>
    internal interface ISafetyCompileAddInExecuteFactoryDlc
    {
        /// <summary>
        /// Try to create a safety compile support manager.
        /// </summary>
        /// <param name="manager">Output parameter with safety compile support manager itself or null if no manager can be created.</param>
        /// <returns>False if safety compile support manager can not be created.</returns>
        bool TryCreateAddInManagerForSafetyCompile(out ISafetyCompileSupportManager manager);

        /// <summary>
        /// Creates an execution context
        /// </summary>
        /// <param name="parentMessageCell">The parent message cell.</param>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="progress">The progress</param>
        /// <param name="plcName">The poarent PLC name</param>
        /// <returns>the execution context</returns>
        IBrowsable CreateExecutionContext(IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IProgress progress, string plcName);
    }
}
