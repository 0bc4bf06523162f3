namespace Siemens.UMC.PSLSSO.Client.Internal.Interfaces
{
  using Siemens.UMC.PSLSSO.Client.Interfaces;

  /// <summary>
  /// Desktop SSO application creator.
  /// </summary>
  internal interface IDesktopSsoApplicationCreatorInternal
  {
    /// <summary>
    /// Creates a new IDesktopSsoApplication instance.
    /// </summary>
    /// <param name="serviceFactory">service factory for Dependency Injection</param>
    IDesktopSsoApplication Create(IServiceFactory serviceFactory);
  }
}
