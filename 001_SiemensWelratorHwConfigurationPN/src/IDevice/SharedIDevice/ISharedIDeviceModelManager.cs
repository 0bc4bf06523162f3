using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Hooks that keep shared device data consistent through creation, exchange, operating mode
    /// changes, loading and conversion.
    /// </summary>
    internal interface ISharedIDeviceModelManager
    {
        /// <summary>
        /// Runs before a virtual submodule is created under the given slave.
        /// </summary>
        void OnBeforeVirtualSubmoduleCreated(IVirtualSlaveSID parent, Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IActionDataCreateItem createItem);

        /// <summary>
        /// Keeps the shared IO assignments since exchange deletes the shared relations (explicitly because of aggregation).
        /// </summary>
        /// <param name="configObject">The config object.</param>
        /// <param name="exchangeItem">The exchange item.</param>
        void KeepSharedIoAssignmentDuringExchange(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase configObject, IActionDataExchangeItem exchangeItem);
        /// <summary>
        /// Shared io has to be recalulated since the icon of either the capable or the not supporting submodule can be changed.
        /// </summary>
        /// <param name="ifs">The interface submodule.</param>
        void OnOperatingModeChanged(IInterfaceSubmoduleSID ifs);
        /// <summary>
        /// Restores the backup made by CreateExchangeDataBackup and returns whether it succeeded.
        /// </summary>
        bool RestoreExchangeDataBackup(object backup);
        /// <summary>
        /// Backup is opaque, so it should only be passed back to RestoreExchangeDataBackup.
        /// </summary>
        object CreateExchangeDataBackup(IConfigBase localVirtualSubmodule, IConfigBase remoteVirtualSubmodule);
        /// <summary>
        /// Runs when the decentral parametrization setting changes.
        /// </summary>
        void OnPDevDecentralChanged(IInterfaceSubmoduleSID ifs);
        /// <summary>
        /// Runs when a port is added to the interface.
        /// </summary>
        void OnPortAdded(IInterfaceSubmoduleSID ifs);
        /// <summary>
        /// Runs in the conversion phase.
        /// </summary>
        void OnConvertPhaseHook(IInterfaceSubmoduleSID ifs);
        /// <summary>
        /// Runs during instance conversion.
        /// </summary>
        void OnConvertInstanceHook(IInterfaceSubmoduleSID ifs);
        /// <summary>
        /// Runs once the config object of the interface has been loaded.
        /// </summary>
        void OnInterfaceSubmoduleConfigObjectLoaded(IInterfaceSubmoduleSID ifs);
    }
}
