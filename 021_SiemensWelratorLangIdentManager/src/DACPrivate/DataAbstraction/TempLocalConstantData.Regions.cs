/*
 * Adds an id path to constant data, copying the value, text, symbolic flag, format flags and
 * operand data of a given TempConstantData.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempLocalConstantData : TempConstantData
  {
    #region fields

    internal uint[] IdPath { get; set; }

    internal TempLocalConstantData TmpLocalConstantData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// The id path array is stored as given, so the caller's array is shared.
    /// </summary>
    internal TempLocalConstantData(
      uint[] idPath,
      TempConstantData tempConstantData)
      :
      base(
      tempConstantData.InitInfoValue, tempConstantData.StringValue,
      tempConstantData.IsSymbolic, tempConstantData.FormatFlags,
      tempConstantData.TmpOperandData)
    {
      IdPath = idPath;
    }
    #endregion // end of constructors

  }
}
