namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr
{
  /// <summary>
  /// Result of the check of a Tab between powerline and Or
  /// </summary>
  internal enum TabBetweenPowerlineAndOrResult
  {
    /// <summary>
    /// Test of the corresponding connection failed.
    /// </summary>
    Failed,
    /// <summary>
    /// Test of the corresponding connection passed.
    /// </summary>
    Passed,
    /// <summary>
    /// Test of the corresponding connection failed and has been repaired.
    /// </summary>
    Repaired,
    // The names the language converters compare with: a tab between powerline and OR leaves the net not convertible.
    NotConvertible = Failed,
    Error = Failed,
  };
}
