using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Filters online content that the IXRORIO marks as disabled, since its compiled state may differ
    /// from the offline one.
    /// </summary>
    internal interface ICfcPlusFilter
    {
        /// <summary>
        /// Checks if content of an online target is disabled by the IXRORIO.
        /// The IXRORIO can mark targets as disabled, which means that the compiled version in the
        /// CPU might differ from the offline version.
        /// </summary>
        /// <param name="target">The target whose content should be checked</param>
        /// <returns>True if target is disabled; false otherwise.</returns>
        bool IsTargetDisabled(ISwControllerTarget target);

        /// <summary>
        /// Checks if an object of an online target is disabled by the IXRORIO.
        /// The IXRORIO can mark targets as disabled, which means that the compiled version in the
        /// CPU might differ from the offline version.
        /// </summary>
        /// <param name="extendedBlockHeader">The extended online block header which should be checked</param>
        /// <returns>True if object is disabled; false otherwise.</returns>
        bool IsBlockDisabled(IExtOnlineBlockHeader extendedBlockHeader);
    }
}
