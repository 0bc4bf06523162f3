using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Services that update the plc to the latest version can implement this interface to
    /// affect certain engineering operations
    /// </summary>
    [PublicUse]
    public interface IUpdatePlcToLatestVersionNotification
    {
        /// <summary>
        /// Notifies the event to be able to affect a certain engineering operation
        /// </summary>
        /// <param name="controllerTarget">The controller target</param>
        /// <returns>The command result</returns>
        CommandResult NotifyUpdatePlcToLatestVersion(ICoreObject controllerTarget);
    }
}
