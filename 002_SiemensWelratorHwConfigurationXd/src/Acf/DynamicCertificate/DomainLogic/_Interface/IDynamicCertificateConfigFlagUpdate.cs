namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic._Interface
{
    /// <summary>
    /// Update the DynamicCertConfigFlag
    /// </summary>    
    interface IDynamicCertificateConfigFlagUpdate
    {
        /// <summary>
        /// To update config flag in compilation context.
        /// </summary>
        /// <param name="configFlagValue">config flag value to be updated.</param>
        /// <returns>result of update config flag.</returns>
        bool UpdateConfigFlag(uint configFlagValue);
    }
}
