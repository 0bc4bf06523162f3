namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess
{
    /// <summary>
    /// Interface used for exececuting the role.
    /// </summary>
    internal interface ICertificateManagerRole
    {
        /// <summary>
        /// This method allows to add a new certificate for Oms communication
        /// </summary>
        uint GenerateNewOMSCertificate();
    }
}
