namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess
{
    /// <summary>
    /// Interface used for exececuting the role.
    /// </summary>
    internal interface IOMSCommunicationRole
    {
        /// <summary>
        /// Gets or sets Certificate ID which is linked to OMS over TLS communication
        /// </summary>
        uint OmsCertificateId { get; set; }

        /// <summary>
        /// Gets the uses only OmS over TLS communication mode
        /// </summary>
        uint OmsCommunicationMode { get; set; }

        /// <summary>
        /// Gets OmS over TLS communication mode.
        /// </summary>
        bool IsUsesOnlyOmsOverTlsCommunications { get; }
    }
}
