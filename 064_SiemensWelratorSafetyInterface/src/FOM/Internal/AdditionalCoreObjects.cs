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
    FailsafeInfoCore = 0,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    FModuleInfo = 1,
    FailsafeInfo = 2,
    FailsafeInformation = 3,
    FolderRuntimegroups = 4,
    ImmediateIoAssignment = 5,
    MasterControlRelay = 6,
    ModuleInfo = 7,
    ModuleInfoCore = 8,
    RUNTIMEGROUPS = 9,
}
}
