namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface 
{
    /// <summary>
    /// Role giving access to whether certificate management during runtime is switched on.
    /// </summary>
    interface IEnableCertificateManagementRuntimeRole
    {
        /// <summary>
        /// IsEnabledCertificateManagementRuntimeEnabledRole Get/Set/clear CertificateManagementRuntimeEnabled property of DynamicCertificateUsage Attribute
        /// </summary>
        bool IsEnabledCertificateManagementRuntime
        {
            // Reads and writes the runtime certificate management flag of the
            // DynamicCertificateUsage attribute.
            get;
            set;
        }

    }
}
