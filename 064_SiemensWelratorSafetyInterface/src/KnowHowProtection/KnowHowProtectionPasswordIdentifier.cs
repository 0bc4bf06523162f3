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
    Test3 = 8
  }
}
