using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Openness.DOL.Openness.Protection
{
    /// <summary>
    /// Each property builds a new exception on every access, so no instance is shared between
    /// throws.
    /// </summary>
    internal static class WriteProtectionExceptionFactory
    {
        /// <summary>
        /// Creates the corresponding exception if providing a NULL or empty advanced protection password.
        /// </summary>
        public static RecoverableException PasswordNullOrEmpty => new UserException("FeedbackOpenness", "Openness_Fbk_Null_Or_Empty_Password_Exception");

        /// <summary>
        /// Creates the corresponding exception if a protection related action failed unexpectedly.
        /// </summary>
        public static RecoverableException OperationFailed => new UserException("FeedbackOpenness", "Openness_FeedBack_WriteProtectionOperationFailed");

        /// <summary>
        /// Creates the corresponding exception if password is not defined .
        /// </summary>
        public static RecoverableException PasswordNotDefined => new UserException("FeedbackOpenness", "Openness_FeedBack_WriteProtectionPasswordNotDefined");

        /// <summary>
        /// Creates the corresponding exception if the password is already defined.
        /// </summary>
        public static RecoverableException PasswordAlreadyDefined => new UserException("FeedbackOpenness", "Openness_FeedBack_WriteProtectionPasswordAlreadyDefined");
    }
}
