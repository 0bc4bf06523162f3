using System;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI
{
    /// <summary>
    /// Creates the exceptions the engineering interface (Openness) reports to its caller: the feedback
    /// domain and the id of the message, with the texts the message takes.
    /// </summary>
    public static class EngineeringExceptionFactory
    {
        /// <summary>A password breaks the password policy (it is empty, or a rule rejects it).</summary>
        public static RecoverableException EngineeringPasswordPolicyViolationException(string feedbackDomain, string messageId, Exception innerException = null, params MultilingualText[] messageArguments)
        {
            string message = feedbackDomain + ": " + messageId;
            if (messageArguments != null && messageArguments.Length > 0)
            {
                message += " (" + string.Join("; ", messageArguments.Select(argument => argument?.ToString())) + ")";
            }
            return new RecoverableException(message, innerException);
        }
    }
}
