using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  using Siemens.Automation.DomainServices;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// The interface allows the instability of the connectivity via password instead of accessCodes.
  /// </summary>
  internal interface IConnectionLegitimationDecorator
  {
    /// <summary>
    /// Trys to request a connection to the target where an specific protection level is enough.
    /// </summary>
    /// <param name="target">The target to connect to.</param>
    /// <param name="desiredLevel">The requested protection level.</param>
    /// <param name="implicitlyTrustedConnection">True, when an implicitly and trusted connection is required; Otherwise False.</param>
    /// <param name="connection">The internally used connection object or null if it failed.</param>
    /// <returns>The connection result.</returns>
    ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool implicitlyTrustedConnection, out IConnectionSurrogate connection);

    /// <summary>
    /// Trys to request a connection to the target where an specific protection level is enough.
    /// </summary>
    /// <param name="target">The target to connect to.</param>
    /// <param name="desiredLevel">The requested protection level.</param>
    /// <param name="requestPasswordFromUser">False if password is neeted to be requested, otherwise True.</param>
    /// <param name="implicitlyTrustedConnection">True, when an implicitly and trusted connection is required; Otherwise False.</param>
    /// <param name="connection">The internally used connection object or null if it failed.</param>
    /// <returns>The connection result.</returns>
    ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser, bool implicitlyTrustedConnection, out IConnectionSurrogate connection);
  }
}
