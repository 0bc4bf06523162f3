namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Internal to this assembly, so it stays out of the public API.
  /// </summary>
  internal interface IFomPackageInitialization
  {
    /// <summary>
    /// Call all packages
    /// </summary>
    void InitializationCommonPackages();
  }
}
