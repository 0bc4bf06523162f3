using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Online.Adapters.Support
{
    /// <summary>
    /// Adds a check on a single online core object to the target-level and block-level checks of
    /// the base filter.
    /// </summary>
    internal interface ICfcPlusFilterExtended : ICfcPlusFilter
    {
        /// <summary>
        /// Checks if content of an online target object is disabled by the IXRORIO.
        /// The IXRORIO can mark targets as disabled, which means that the compiled version in the
        /// CPU might differ from the offline version.
        /// </summary>
        /// <param name="targetCoreObj">The target whose content should be checked</param>
        /// <returns>True if object is disabled; false otherwise.</returns>
        bool IsTargetDisabled(ICoreObject targetCoreObj);
    }
}
