namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
  /// <summary>
  /// The storage of a service provide via a GENIOUS factory.
  /// </summary>
  internal interface IDlcStorage : IStorage
  {
    /// <summary>
    /// Check the provided service is the one it names itself.
    /// </summary>
    /// <param name="serviceId"></param>
    void CheckServiceId(string serviceId);

    /// <summary>
    /// Options given at registration, such as whether the service may be absent.
    /// </summary>
    IDlcRegistrationOptions DlcRegistrationOptions { get; }
  }
}
