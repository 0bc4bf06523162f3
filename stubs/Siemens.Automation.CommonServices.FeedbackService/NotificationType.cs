// Stands in for the host framework's Siemens.Automation.CommonServices.FeedbackService enum NotificationType, as the
// PLC languages name it: the kind of a feedback or log message.
namespace Siemens.Automation.CommonServices.FeedbackService
{
    public enum NotificationType
    {
        None,
        Warning,
        Error,
        WarningMessage,
        ErrorMessage,
        // An information entry of a persistent log, and one that records a validation (the safety change history).
        LogInformation,
        Validation,
        // The message 050's safety compile add-in logs when the compiler failed (its name is the message's key).
        CompilerFailed
    }
}
