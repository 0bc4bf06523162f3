namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface 
{
    /// <summary>
    /// Get/Set Dynamic Cert Delete Confirmation Dialog Enabled property of DynamicCertificateUsage Attribute
    /// </summary>    
    interface IShowDynamicCertDeleteDialogRole
    {
        /// <summary>
        /// IsShowDynamicCertDeleteDialog Get/Set/clear Dynamic Cert Delete Confirmation Dialog Enabled property of DynamicCertificateUsage Attribute
        /// </summary>
        bool IsShowDynamicCertDeleteDialog
        {
            // Backs the checkbox that decides whether the delete confirmation dialog appears
            // again.
            get;
            set;
        }

    }
}
