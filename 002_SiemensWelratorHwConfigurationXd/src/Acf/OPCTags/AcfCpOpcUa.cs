using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// Consistency messages of the OPC UA server of a CP.
    /// </summary>
    internal static class AcfCpOpcUa
    {
        /// <summary>
        /// Logs the message on the object being checked, its parameters filling the text, and sets the check's
        /// return code; nothing without check data.
        /// </summary>
        internal static void SetConsistencyFeedbackMessage(ICheckConsistencyMethodData checkData, string messageId, ActionReturnCode returnCode, params object[] parameters)
        {
            if (checkData == null)
            {
                return;
            }
            checkData.Log(checkData.ConfigObject, NcmUtilities.XdbFeedbackServiceId, messageId, new MessageCellParameters(null, parameters));
            checkData.SetReturnCode(checkData.ConfigObject, returnCode);
        }
    }
}
