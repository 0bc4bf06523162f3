namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// The messages of the OPC UA export in the message area; an OpcException carries one, and the
    /// feedback service of the export ("AcfOpcUaFeedback") shows it by its name.
    /// </summary>
    internal static class Feedback
    {
        public enum MessageId
        {
            CC_OPC_UA_EXPORT_FAILED,
            CC_OPC_UA_EXPORT_INCONSISTENTOBJECT,
            CC_OPC_UA_EXPORT_FILEPROBLEM,
            CC_OPC_UA_EXPORT_CANCELLED
        }
    }
}
