using System;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Helper class to simplify Error checking and prints an exception with a message that contains the complete code
    /// </summary>
    internal static class ErrorHelper
    {
        /// <summary>
        /// Check if the given <paramref name="error"/> failed and throws an exception with complete code
        /// </summary>
        /// <param name="error"></param>
        /// <param name="errorMessageInfo">The caller to get a more detailed error (nice to have)</param>
        public static void Check(this Error error, string errorMessageInfo = null)
        {
            // Only a failed error throws. The message holds only the complete code;
            // errorMessageInfo is not put into the exception.
            if (error.Failed)
            {
                // "X016" formats the code as 16 uppercase hex digits with leading zeros, so every
                // code has the same width.
                throw new InvalidOperationException(error.CompleteCode.ToString("X016"));
            }
        }
    }
}
