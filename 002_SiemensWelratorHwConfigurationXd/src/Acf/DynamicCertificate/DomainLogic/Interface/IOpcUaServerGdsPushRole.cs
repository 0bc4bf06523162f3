namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface 
{
    /// <summary>
    /// Read-only role for the OPC UA server GDS push setting.
    /// </summary>
    interface IOpcUaServerGdsPushRole
    {
        /// <summary>
        /// Get GDS push property of DynamicCertificateUsage Attribute
        /// </summary>
        bool IsOpcUaServerGdsPushEnable
        {
            // Read only; this role offers no setter for the flag.
            get;
        }

    }
}
