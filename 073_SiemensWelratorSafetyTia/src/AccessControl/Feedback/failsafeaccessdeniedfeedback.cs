/*
 * Turns an access-denied feedback type into feedback the user can see. The Euchner type logs a
 * no-permission message to the feedback area, and the Umac type opens the UMAC safety message box.
 * Hide acts only for Euchner. It logs a permission-granted message only while the no-permission
 * message is still the last one in the default feedback context, so it has a visible effect only
 * after a matching Show with nothing logged in between.
 */
namespace Siemens.Welrator.Safety.Tia.AccessControl.Feedback;

using System;
using Automation.CommonServices;
using UMAC;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Failsafe feedback for "access denied figth" through UMAC <see cref="ISafetyUmacFeedback"/> and special password handling.
/// </summary>
[ExcludeFromCodeCoverage]
internal class FailsafeAccessDeniedFeedback : IFailsafeAccessDeniedFeedback
{
    /// <summary>
    /// Used only by Show for the Umac type, because Hide has no Umac branch.
    /// </summary>
    private readonly ISafetyUmacFeedback m_SafetyUmacFeedback;
    private readonly IFeedbackService m_FeedbackService;

    public FailsafeAccessDeniedFeedback(ISafetyUmacFeedback safetyUmacFeedback, IFeedbackService feedbackService)
    {
        // Both collaborators are checked here, so a missing one fails at construction and not
        // later inside Show or Hide.
        m_SafetyUmacFeedback = safetyUmacFeedback ?? throw new ArgumentNullException(nameof(safetyUmacFeedback));
        m_FeedbackService = feedbackService ?? throw new ArgumentNullException(nameof(feedbackService));
    }

    /// <summary>
    /// Shows the feedback for the given feedback type.
    /// </summary>
    /// <param name="type">The feedback type.</param>
    public void Show(FailsafeAccessDeniedFeedbackType type)
    {
        switch (type)
        {
            case FailsafeAccessDeniedFeedbackType.Euchner:
                ShowFeedbackMessageNoPermissionToChangeSafetyProgram();
                break;
            case FailsafeAccessDeniedFeedbackType.Umac:
                m_SafetyUmacFeedback.ShowSafetyFunctionRightMissingMessageBox();
                break;
            default:
                // Any value other than the two handled types throws here, for example a newly
                // added enum member, so nothing is silently skipped.
                throw new InvalidOperationException("unhandled FailsafeAccessDeniedFeedbackType ");
        }
    }
    
    /// <summary>
    /// Hides the feedback for the given feedback type.
    /// </summary>
    /// <param name="type">The feedback type.</param>
    public void Hide(FailsafeAccessDeniedFeedbackType type)
    {
        // Unlike Show, any type other than Euchner is ignored without an exception.
        switch (type)
        {
            case FailsafeAccessDeniedFeedbackType.Euchner:
                ShowFeedbackMessageEuchnerPermissionToModifySafetyProgramGranted();
                break;
        }
    }

	private void ShowFeedbackMessageNoPermissionToChangeSafetyProgram()
    {
        // The message id logged here is the same string that the Hide path compares with
        // LastMessage, so both must change together.
        m_FeedbackService.DefaultContext.Log("FeedbackSafetyTia", "NoPermissionToModifySaftyProgram", DisplayStrategy.FeedbackArea);
    }

    private void ShowFeedbackMessageEuchnerPermissionToModifySafetyProgramGranted()
    {
        // The null-conditional gives null when the default context has no last message yet, and
        // that case is handled below.
        var feedbackId = m_FeedbackService.DefaultContext.LastMessage?.Id;
        // If any other message was logged after the no-permission message, it is no longer the
        // last one and no granted message appears.
        if (feedbackId != null &&  feedbackId.MessageId.Equals("NoPermissionToModifySaftyProgram"))
        {
            m_FeedbackService.DefaultContext.Log("FeedbackSafetyTia", "EuchnerPermissionToModifySafetyProgramGranted",
                DisplayStrategy.FeedbackArea);
        }
    }
}
