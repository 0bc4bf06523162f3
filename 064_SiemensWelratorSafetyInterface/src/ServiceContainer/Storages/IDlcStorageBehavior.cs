namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
  /// <summary>
  /// Offers support for behavior settings, like if a service not being present is an error or not.
  /// </summary>
  internal interface IDlcStorageBehavior
  {
    /// <summary>
    /// True, if the absence of the given service shall not result in an error.
    /// </summary>
    bool ServiceNotPresentAllowed { get; set; }
  }
}
