/*
 * Adds the name and reference id of a named value type to constant data.
 */
namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempNamedValueConstantData : TempConstantData
  {
    #region fields

    public string NamedValueTypeName { get; set; }
    public int NamedValueTypeRefId { get; set; }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// Value, text, symbolic flag, format flags and operand data come from the given
    /// TempConstantData, and the name and id are stored as given.
    /// </summary>
    internal TempNamedValueConstantData(
      string namedValueTypeName, int namedValueTypeRefId, TempConstantData tempConstantData)
      :
      base(
      tempConstantData.InitInfoValue, tempConstantData.StringValue,
      tempConstantData.IsSymbolic, tempConstantData.FormatFlags,
      tempConstantData.TmpOperandData)
    {
      NamedValueTypeName = namedValueTypeName;
      NamedValueTypeRefId = namedValueTypeRefId;
    }
    #endregion // end of constructors
  }
}
