namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// The PG/PC and HMI communication modes a CPU's "OmsCommunicationMode" holds. A CPU that has no such attribute
    /// reads 0, and so still allows the legacy communication.
    /// </summary>
    internal enum OmsCommunicationMode
    {
        /// <summary>Secure (TLS) and legacy communication are both allowed.</summary>
        SecureAndLegacy = 0,

        /// <summary>Only secure (TLS) communication is allowed.</summary>
        SecureOnly = 1
    }
}
