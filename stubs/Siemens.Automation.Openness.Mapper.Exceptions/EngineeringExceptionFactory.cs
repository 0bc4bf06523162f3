// Stands in for the host framework's Siemens.Automation.Openness.Mapper.Exceptions class EngineeringExceptionFactory, as the PLC
// languages name it: the exceptions the engineering interface (Openness) reports to its caller, by feedback domain and message id.
using System;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Automation.Openness.Mapper.Exceptions
{
    public static class EngineeringExceptionFactory
    {
        /// <summary>The engineering interface does not support what was asked.</summary>
        public static NotSupportedException NotSupportedException(string feedbackDomain, string messageId, params MultilingualText[] messageArguments)
        {
            string message = feedbackDomain + ": " + messageId;
            if (messageArguments != null && messageArguments.Length > 0)
            {
                message += " (" + string.Join("; ", messageArguments.Select(argument => argument?.ToString())) + ")";
            }
            return new NotSupportedException(message);
        }

        /// <summary>An argument handed to the engineering interface has a form it does not accept.</summary>
        public static ArgumentException ArgumentFormatException(string argumentName, string message)
        {
            return new ArgumentException(message, argumentName);
        }

        /// <summary>The engineering interface needs an online connection to the device and has none.</summary>
        public static RecoverableException OfflineException()
        {
            return new RecoverableException("The device is offline: the request needs an online connection.");
        }

        /// <summary>The engineering interface needs a licence of the edition and none was found.</summary>
        public static RecoverableException LicenseNotFoundException(string editionName)
        {
            return new RecoverableException("No valid licence was found for " + editionName + ".");
        }
    }
}
