/*
 * Settable error info that starts out as a success.
 */
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class LocalErrorInfo : IErrorInfo
    {
        public string ErrorDescription { get; set; }
        public ErrorState ErrorState { get; set; }

        /// <summary>
        /// The description starts as an empty string rather than null, and the state starts as
        /// Success until set.
        /// </summary>
        public LocalErrorInfo()
        {
            ErrorDescription = string.Empty;
            ErrorState = ErrorState.Success;
        }
    }
}
