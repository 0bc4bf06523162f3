/*
 * Adds a label id to ident data.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempLabelData : TempIdentData
  {
    #region fields

    public int LabelId { get; set; }

    #endregion // end of fields

    #region constructors

    /// <summary>
    /// The four-argument base gives an empty dependency list and a new StorageIdentifier, and only
    /// the state and the cross-reference locations are copied from the source afterwards.
    /// </summary>
    internal TempLabelData(
      int labelId, TempIdentData tmpIdentData) :
      base(tmpIdentData.Name, tmpIdentData.Scope,
              tmpIdentData.RefId, tmpIdentData.Failsafe)
    {
      LabelId = labelId;

      IdentState =tmpIdentData.IdentState;
      XRefLocationsEnumerable = tmpIdentData.XRefLocationsEnumerable;
    }
    #endregion // end of constructors
  }
}
