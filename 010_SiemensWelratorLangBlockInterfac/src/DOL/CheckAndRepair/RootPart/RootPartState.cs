namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.RootPart
{
  /// <summary>
  /// Repaired sets a part apart that was invalid and was fixed during this run.
  /// </summary>
  internal enum RootPartState
  {
    Valid,
    Invalid,
    Repaired,
    // Members the callers name that this copy lacked.
    Ok = 3,
  }
}
