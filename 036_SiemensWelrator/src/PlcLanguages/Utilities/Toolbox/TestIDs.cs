namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
  /// <summary>
  /// Test related IDs, which should only be used during test with NUnit.
  /// </summary>
  public static class TestIDs
  {
    /// <summary>
    /// Identifier of the Working Context used within NUnit.
    /// </summary>
    public const string AppWorkingContextId = "NUnitTest";

    /// <summary>
    /// Identifier of the Safety Working Context used within NUnit.
    /// </summary>    
    public const string SafetyWorkingContextId = "Hwcn.Application.Test";

    /// <summary>
    /// Identifier of the Comparison Working context used within NUnit.
    /// </summary>
    public const string HwcnMigImportContextId = "MigImportTest";
  }
}
