namespace Siemens.Welrator.HwConfiguration.BasicsPure.DG.SecurityPlus.MasterSecret
{
    /// <summary>
    /// The master secret of a PLC's configuration data protection as the hardware configuration
    /// keeps it.
    /// </summary>
    public interface IHwcnMasterSecretFacade
    {
        /// <summary>Sets the password of the PLC's master secret; false when it could not be set.</summary>
        bool SetMasterSecretPassword(System.Security.SecureString password);
    }
}
