namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
  /// <summary>
  /// Enumeration with core objects which do not inherit from IInstanceObjectOwner and have only one attribute.
  /// </summary>
  public enum AdditionalCoreObjects
  {
    /// <summary>
    /// An instance of the <b>FailsafeInfo</b> region.
    /// </summary>
    FailsafeInfoCore = 0
  }
}
