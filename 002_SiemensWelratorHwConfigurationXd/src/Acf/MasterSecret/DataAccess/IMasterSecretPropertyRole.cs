namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess
{
    /// <summary>
    /// Interface used for exececuting the property role.
    /// </summary>
    internal interface IMasterSecretPropertyRole
    {
        /// <summary>
        /// Read-only state of the protection settings for the current controller.
        /// </summary>
        bool ProtectPlcConfiguration { get; }

        bool IsMasterSecretConfigured { get; }

        bool MasterSecretProtectAllEncrypt { get; }
    }
}
