using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.SyntaxCheck
{
    /// <summary>
    /// Provides methods to check a CEM model for syntax issues.
    /// </summary>
    public interface ICemSyntaxCheck

    {
        /// <summary>
        /// Checks if an operand has an invalid format for the expected data-type.
        /// </summary>
        /// <param name="operandDisplay">The displayed string for the operand.</param>
        /// <param name="expectedType">The expected data-type.</param>
        /// <param name="errorMessage">Provides more information in case of an error, or <c>null</c> if the syntax check succeeds.</param>
        /// <returns><c>true</c> if a syntax error was detected or <c>false</c> otherwise.</returns>
        bool IsOperandWithInvalidFormat(string operandDisplay, TypeClass expectedType, out IMessageCell errorMessage);

        /// <summary>
        /// Performs a syntax check on the underlying cem-model. Returns a list of found syntax issues.
        /// </summary>
        IReadOnlyList<CheckResult> CheckAll();

        /// <summary>
        /// Perfroms a syntax check on all supplied changes. Returns a list of found syntax issues.
        /// </summary>
        /// <param name="changes">A list of changes to the model.</param>
        IReadOnlyList<CheckResult> CheckChanges(IReadOnlyList<ICemModelChange> changes);

        /// <summary>
        /// Creates a new empty issue repository instance.
        /// </summary>
        IIssueRepository CreateIssueRepository();

        /// <summary>
        /// Creates a new logger for appending its checkresults to the transaction log window.
        /// </summary>
        /// <param name="feedbackContext">The CEM module-view element-view edit-session feedback context.</param>
        ICheckResultLogger CreateAppendingCheckResultLogger(IFeedbackContext feedbackContext);

        /// <summary>
        /// Creates a new logger for continuously updating its checkresults to the transaction log window.
        /// </summary>
        /// <param name="feedbackContext">The CEM module-view element-view edit-session feedback context.</param>
        ICheckResultLogger CreateLiveCheckResultLogger(IFeedbackContext feedbackContext);
    }

    /// <summary>
    /// Allows to log checkresults to the transaction log window.
    /// </summary>
    public interface ICheckResultLogger
    {
        /// <summary>
        /// Logs CheckResults.
        /// </summary>
        /// <param name="checkResults">A list of CheckResult.</param>
        void Log(IReadOnlyList<CheckResult> checkResults);
    }
}
