namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  /// <summary>
  /// Interface to provide a target dependent adaptation for ifecplobject.
  /// </summary>
  public interface IDoTargetDependentAdaptation
  {
    /// <summary>
    /// The flag tells the adaptation whether the source and target CPU keys compared equal, so it
    /// can choose how much to change in the block.
    /// </summary>
    void DoTargetDependentAdaptation(ICoreObject blockForAdaptation, bool cpuKeysIdentical);
    /// <summary>
    /// Takes the source target's version info and the second PLC so that interface offsets for the
    /// given block class can be recomputed for the new target.
    /// </summary>
    void ResetBlockInterfaceOffsets(VelvoTroVersionInfo sourceTargetVersionInfo, ICoreObject plc2, BlockClass blockType);
  }
}
