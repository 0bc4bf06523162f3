using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// To validate block data on compile. Typically implemented by EntityModules.
    /// </summary>
    internal interface IValidateOnCompile
    {
        /// <summary>
        /// Method that validates block data.
        /// </summary>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="message">The error message.</param>
        /// <returns>True, if successful</returns>
        bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message);
    }
}
