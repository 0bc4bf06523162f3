namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Telemetry.Interfaces
{
    /// <summary>
    /// Interface for providing custom logging for Allow TLS communication.
    /// </summary>
    internal interface IOmsCommunicationEventSource
    {
        /// <summary>
        /// Log for Allow TLS communication.
        /// </summary>
        void AllowLegacyCommunication(bool isAllowLegacyCommunication, string orderNumber, string objectId, string projectId);
    }
}
