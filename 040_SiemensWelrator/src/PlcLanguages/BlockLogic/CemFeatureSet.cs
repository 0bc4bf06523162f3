/*
 * Decides whether CEM is available by the context's PLC scope: S7300 and S71500 also require a
 * version check against the target version, S71200 is always accepted, and every other scope is
 * rejected.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.DomainModel;
  using Siemens.Welrator.Lang.CEM.Logic.DOLInternal;

  internal sealed class CemFeatureSet : FeatureSetBase, ICemFeatureSet
  {
    #region construction
    public CemFeatureSet(FeatureSetContext context)
      : base(context)
    {
    }
    #endregion construction

    /// <summary>
    /// Returns whether CEM is available on target for the current context.
    /// </summary>
    /// <returns>true or false</returns>
    public bool IsCemAvailableOnTarget()
    {
      PlcScope scope = Context.Plc.PlcScope;
      if (scope == PlcScope.S7300)
      {
        return Context.TargetVersion.CheckVersion(4, 2) >= 0;
      }

      if (scope == PlcScope.S71500)
      {
        return Context.TargetVersion.CheckVersion(2, 6) >= 0;
      }

      // S71200 needs no version check.
      if (scope == PlcScope.S71200)
      {
        return true;
      }

      // Any scope not matched above reports CEM as unavailable.
      return false;
    }
  }
}
