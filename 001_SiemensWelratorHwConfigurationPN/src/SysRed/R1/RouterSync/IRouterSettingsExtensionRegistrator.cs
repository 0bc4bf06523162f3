using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    /// <summary>
    /// Registrator which registers all R1 specific sychronization extensions.
    /// </summary>
    internal interface IRouterSettingsExtensionRegistrator
    {
        /// <summary>
        /// Registers R1 specific synchronization extensions.
        /// </summary>
        /// <param name="interfaceSubmodule">The base interface submodule on which the extensions should be registered.</param>
        void RegisterExtensions(ICoreObject interfaceSubmodule);

        /// <summary>
        /// Unregisters R1 specific synchornization extensions.
        /// </summary>
        /// <param name="interfaceSubmodule">The base interface submodule on which the extensions should be unregistered.</param>
        void UnregisterExtensions(ICoreObject interfaceSubmodule);
    }
}
