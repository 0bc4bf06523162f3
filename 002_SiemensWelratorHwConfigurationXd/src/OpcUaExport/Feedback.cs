namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// This class is needed in HWCN to show messages in the message area to the user.
    /// </summary>
    internal static class Feedback
    {
        /// <summary>
        /// Message ids used for the OPC UA export feedback service.
        /// </summary>
        public const string ServiceId = "Siemens.Simatic.Hwcn.BusinessLogic.AcfOpcUaFeedback";
        public enum MessageId
        {
            /// <summary>
            /// Values run 1, 2, 3, then 5 and 6; 4 is not used.
            /// </summary>
            CC_OPC_UA_EXPORT_FAILED = 1,
            CC_OPC_UA_EXPORT_SUCCEEDED,
            CC_OPC_UA_EXPORT_SUCCEEDED_Dialog,
            CC_OPC_UA_EXPORT_INCONSISTENTOBJECT = 5,
            CC_OPC_UA_EXPORT_FILEPROBLEM
        }
    }
}
