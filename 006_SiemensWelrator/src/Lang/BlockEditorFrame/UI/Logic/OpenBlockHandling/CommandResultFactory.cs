/*
 * Maps an OpenBlockResult onto a CommandResult. NoError yields OK with no exception. Any other
 * error yields Rejected, plus a UserException whose key combines the error's number and name. The
 * return value is always the error's integer value, including on success.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class CommandResultFactory
    {
        #region API
        public CommandResult Create(OpenBlockResult result)
        {
            return new CommandResult(ReturnCodeFromResult(result), ReturnValueFromResult(result), ExceptionFromResult(result));
        }
        #endregion

        private static CommandReturnCodes ReturnCodeFromResult(OpenBlockResult result)
        {
            // A null result throws here, because Error is read without a check.
            if (result.Error != OpenBlockError.NoError)
            {
                return CommandReturnCodes.Rejected;
            }

            return CommandReturnCodes.OK;
        }

        /// <summary>
        /// This is the enum's integer value even for NoError, so a successful result still carries
        /// NoError's numeric value.
        /// </summary>
        private static int ReturnValueFromResult(OpenBlockResult result) => ValueFromError(result.Error);

        private static RecoverableException ExceptionFromResult(OpenBlockResult result)
        {
            if (result.Error != OpenBlockError.NoError)
            {
                // For an error whose numeric value is 3, the key reads OpenBlockError_3_ followed
                // by that error's name.
                return new UserException("FeedbackBlocklogic", string.Format("OpenBlockError_{0}_{1}", ValueFromError(result.Error), result.Error));
            }
            return null;
        }

        private static int ValueFromError(OpenBlockError error) => (int)error;
    }
}
