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
    // The parts name the one failsafe info core of a CPU (its FailsafeInfo) or of a module (its FModuleInfo) so:
    // FCpu and FModule answer FailsafeInfo and ModuleInfo, the driver concept modules and the drivers model ask for
    // FailsafeInfoCore and ModuleInfoCore.
    FModuleInfo = FailsafeInfoCore,
    FailsafeInfo = FailsafeInfoCore,
    FailsafeInformation = FailsafeInfoCore,
    FolderRuntimegroups = 4,
    ImmediateIoAssignment = 5,
    MasterControlRelay = 6,
    ModuleInfo = FailsafeInfoCore,
    ModuleInfoCore = FailsafeInfoCore,
    RUNTIMEGROUPS = 9,
}
}
