using Siemens.Welrator.Safety.Interface.ServiceContainer.Storages;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer
{
  /// <summary>
  /// This interface provides a solution for optional dependency injections. One can register an optional service. If the optional option is committed, the service will provide a valid implementation, if the service null. 
  /// HINT: It should only needed in a real plugin community, but we still need it to resolve the dependancy of the Safety MCI Plugin 
  /// </summary>
  public interface IDlcRegistrationOptions
  {
    /// <summary>
    /// If AllowServiceNotPresent is called at registration, the service can be null without an exception. 
    /// </summary>
    /// <returns></returns>
    IDlcRegistrationOptions AllowServiceNotPresent();
  }
}
