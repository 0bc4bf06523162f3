using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for the TargetInfoCache
    /// </summary>
    [PublicUse]
    public interface ITargetInfoCache
    {
        /// <summary>
        /// Returns the plc informations for the target (CPU/HMI)
        /// </summary>
        /// <param name="coreObj">the core-object which is located in the CPU/HMI, Please note, that this should also be an HMI object</param>
        /// <returns>the target-information-container</returns>
        ITargetInfoContainer GetTargetInfoContainer(ICoreObject coreObj);
    }
}
