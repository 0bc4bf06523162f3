namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Service to upgrade Plcblock objects to new versions.
    /// </summary>
    public interface IBlockUpgradeService
    {
        /// <summary>
        /// True when a know-how protection upgrade still has to run.
        /// </summary>
        bool HasKhpUpgradePending();

        /// <summary>
        /// Extracts all objects (e.g. blocks and type dependencies), and runs their upgrade() function.
        /// </summary>
        /// <returns>True, if the upgrade was successful, and false otherwise.</returns>
        /// <remarks>
        /// All upgrade relevant IECPLObjects have to implement the IIecplObjectUpgrades interface.
        /// </remarks>
        bool Upgrade();
    }
}
