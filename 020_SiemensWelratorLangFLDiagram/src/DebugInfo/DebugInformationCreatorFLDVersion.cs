namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// Version of the debug information format that is produced.
  /// </summary>
  public enum DebugInformationCreatorFLDVersion
  {
    None,
    /// <summary>
    /// From "kopfbasii_spl_5.3_lan/compilerinterfaces/debuginformation/DebugInformation/DebugInformationHelper.h".
    /// Valid for COMM 10 - 4.1
    /// </summary>
    V11,
    /// <summary>
    /// Adding a version changes which format the creators may choose.
    /// </summary>
    V12,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    FLD1 = 3,
  }
}
