// Stands in for the host framework's Siemens.Automation.CommonServices.FeedbackService enum ConfirmationResult, as the PLC languages name it:
// the answer the user gave to a feedback that asked for confirmation.
namespace Siemens.Automation.CommonServices.FeedbackService
{
    public enum ConfirmationResult
    {
        Yes,
        No,
        Cancel,
        Ok,
        User,
        /// <summary>The feedback was closed without any of its buttons.</summary>
        NoButtonClicked,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Abort = 6,
        Option2 = 7,
        YesToAll = 8,
        /// <summary>The name the make gives <see cref="Ok"/>.</summary>
        Okay = Ok,
        /// <summary>The name the RSE logic gives <see cref="Cancel"/>.</summary>
        Cancelled = Cancel,
        OK = Ok,
        /// <summary>The user skipped the step the feedback asked about.</summary>
        User_Skipped = 9,
        /// <summary>The "no" option of a message cell that offers options.</summary>
        OptionNo = No,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        YES = Yes,
    }
}
