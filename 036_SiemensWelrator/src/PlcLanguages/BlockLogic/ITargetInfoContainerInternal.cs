using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal container, which holds the information about a hardware project version strings.
    /// </summary>
    public interface ITargetInfoContainerInternal : ITargetInfoContainer, VELVOTROInfo, ITargetVersionPackageUpdater
    {
        /// <summary>
        /// Internal method, which updates the data from the specified data provider.
        /// </summary>
        /// <param name="dataProvider">Data provider as memory representation of config object.</param>
        void UpdateData(ITargetInfoDataProvider dataProvider);

        /// <summary>
        /// Return true if the S7 plc is supported.
        /// </summary>
        /// <returns></returns>
        bool CheckIsSupported();

        /// <summary>
        /// Check if the configured PLC is a member of a 0B02 redundant H-System.
        /// In this case remove all meta container and update target root.
        /// </summary>
        void RemoveAllFoldersAndDisableSplIfPlcIsRedundant();
    }
}
