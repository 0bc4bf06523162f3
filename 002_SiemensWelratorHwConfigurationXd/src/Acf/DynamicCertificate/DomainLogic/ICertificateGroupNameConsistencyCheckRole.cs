namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic 
{
    /// <summary>
    /// Checks the certificate folder name; the result tells whether the name passed.
    /// </summary>
    interface ICertificateGroupNameConsistencyCheckRole
    {
        /// <summary>
        /// method to validate CertificateFolder Name
        /// </summary>
        /// <returns></returns>
        bool ValidateCertificateFolderName();
    }
}
