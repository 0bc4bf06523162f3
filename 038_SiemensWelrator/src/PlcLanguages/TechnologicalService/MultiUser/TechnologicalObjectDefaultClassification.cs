using Siemens.Automation.Basics;
using Siemens.Automation.Multiuser.Classification;


namespace Siemens.Welrator.PlcLanguages.TechnologicalService.MultiUser
{
  /// <summary>
  /// Classifies a TechnologicalObject.
  /// TechnologicalObject may not be imported nor exported to a projecct archive (two phase commit)
  /// </summary>
  internal class TechnologicalObjectDefaultClassification : ObjectClassificationBase
  {
    public override bool CanPendChange(out MultilingualText rationale)
    {
      // Both checks give the same fixed, non-localized rationale, so callers always receive a
      // non-null text with false.
      rationale = MultilingualTextFactory.CreateStringBased("Not supported", new MultilingualText[0]);
      return false;
    }

    /// <summary>
    /// Returning false here keeps these objects out of identity-based change handling as well as
    /// pending changes.
    /// </summary>
    public override bool CanProvideIdentity(out MultilingualText rationale)
    {
      rationale = MultilingualTextFactory.CreateStringBased("Not supported", new MultilingualText[0]);
      return false;
    }
  }
}
