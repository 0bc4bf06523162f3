using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Online.Adapters
{
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.ObjectFrame;

  /// <summary>
  /// Mapper for both directions mapping offline SPL targets to the according online SPL controller targets.
  /// </summary>
  internal interface ISplOfflineOnlineControllerTargetMapper
  {
    /// <summary>
    /// Maps offline bit object for offline SPL controller targets to the online object for online SPL controller targets.
    /// </summary>
    /// <param name="offlineControllerTarget">Offline SPL controller target.</param>
    /// <returns>Online SPL controller target.</returns>
    ICoreObject NavigateToOfflineSwControllerTarget(ICoreObject offlineControllerTarget);

    /// <summary>
    /// Maps online bit object for online SPL controller targets to the offline object for offline SPL cotrrolle targets.
    /// </summary>
    /// <param name="onlineControllerTarget">Online SPL controller target.</param>
    /// <returns>Offline SPL controller target</returns>
    ICoreObject NavigateToOnlineSwControllerTarget(ICoreObject onlineControllerTarget);

    /// <summary>
    /// Gets the <see cref="TargetOnlineState"/> of the provided target.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>Returns the <see cref="TargetOnlineState"/> of the target, otherwise <see cref="TargetOnlineState.NotConnected"/>.</returns>
    TargetOnlineState GetOnlineState(ICoreObject target);
  }
}
