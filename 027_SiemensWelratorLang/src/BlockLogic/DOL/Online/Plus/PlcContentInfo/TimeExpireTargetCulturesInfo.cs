using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
  /// <summary>
  /// This special class derives a TimeExpireObject<TargetCultureConfigurationInfo> to
  /// add meaningfully bahavior of the underlying type.
  /// </summary>
  internal class TimeExpireTargetCulturesInfo : TimeExpireObject<TargetCultureConfigurationInfo>
  {
    #region Constants/Static

    /// <summary>
    /// Culture lists are reused for half a second, keeping repeated lookups during one operation
    /// cheap.
    /// </summary>
    private const int c_ExpireInMilliseconds = 500;

    #endregion

    #region Constructors

    public TimeExpireTargetCulturesInfo(TargetCultureConfigurationInfo cultureConfigInfo)
      : base(cultureConfigInfo, c_ExpireInMilliseconds)
    {
    }

    #endregion

    /// <summary>
    /// Reads from the cached snapshot; callers should check Expired and make a new wrapper when
    /// needed.
    /// </summary>
    public IEnumerable<int> TargetCultureLCIDs()
    {
      return Instance.TargetCultureLCIDs();
    }
  }
}
