using System.Collections.Generic;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Meta.ModelElements;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ProjectManager;


namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.SyntaxCheck
{
    public interface ICemSyntaxCheck
    {
        /// <summary>Triggers a CEX full check</summary>
        IReadOnlyList<CheckResult> CheckAll();

        /// <summary>Triggers a CEX incremental check</summary>
        /// <returns>The results of the check.</returns>
        IReadOnlyList<CheckResult> CheckChanges(IReadOnlyList<ICemModelChange> changes);

        /// <summary>Creates an issue repository that is filled and updated using the following calls.</summary>
        IIssueRepository CreateIssueRepository();

        // Create error/warning messages for UI
        bool IsOperandWithInvalidFormat(string operandDisplay, TypeClass expectedType, out IMessageCell errorMessage);

        /// <summary>Creates a logger that appends amy check results to existing check results.</summary>
        /// <param name="feedbackContext">Used to output checks results as internal issues in the CPU properties.</param>
        ICheckResultLogger CreateAppendingCheckResultLogger(IFeedbackContext feedbackContext);

        /// <summary>Creates a logger that streams check results live in the CPU properties.</summary>
        /// <param name="feedbackContext">Used to output checks results as internal issues in the CPU properties.</param>
        ICheckResultLogger CreateLiveCheckResultLogger(IFeedbackContext feedbackContext);
    }
}
