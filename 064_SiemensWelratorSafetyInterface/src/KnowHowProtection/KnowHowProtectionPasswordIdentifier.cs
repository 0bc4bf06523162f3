namespace Siemens.Welrator.Safety.Interface.KnowHowProtection
{
  /// <summary>
  /// Explicit values keep each identifier stable when stored or compared; Undefined is zero.
  /// </summary>
  public enum KnowHowProtectionPasswordIdentifier
  {
    Undefined = 0,
    Plus = 1,
    ClassicLibraryGeneration = 2,
    ClassicSecret = 3,
    ClassicMaster = 4,
    ClassicMigration = 5,
    Test1 = 6,
    Test2 = 7,
    Test3 = 8,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    DSafetyWithDesignReferences = 9,
    KopId_Password = 10,
    // The identifiers 049's classic and plus password determiners give (free values; the security strings wrapper
    // that takes them is not in the build).
    KopId_Safety = 11,
    KopId_Library = 12,
    CommentPassword = 13,
}
}
