using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface to resolve communication error messages and convert them into understandable messages for the user
    /// </summary>
    public interface IOmsErrorMessageResolver
    {
        /// <summary>
        /// Turns a communication error into a message cell under parentMessageCell; the response
        /// extension object may carry extra detail.
        /// </summary>
        IMessageCell OnErrorOccured(Error error, Object responseExtensionObject, ICoreObject controllerTarget, IFeedbackContext feedbackContext, IMessageCell parentMessageCell);
    }
}
