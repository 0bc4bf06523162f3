/*
 * Show and Hide each take a FailsafeAccessDeniedFeedbackType, which selects which of its two kinds
 * of access-denied feedback to display or remove.
 */
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Tia.AccessControl.Feedback
{
    internal interface IFailsafeAccessDeniedFeedback
    {
        void Show(FailsafeAccessDeniedFeedbackType type);
        void Hide(FailsafeAccessDeniedFeedbackType type);
    }

    public enum FailsafeAccessDeniedFeedbackType
    {
        Euchner,
        Umac
    }
}
