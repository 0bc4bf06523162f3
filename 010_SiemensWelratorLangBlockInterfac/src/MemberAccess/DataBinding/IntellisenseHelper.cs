/*
 * Recognises "REF_TO " followed by an array type, splitting out the array part and its element
 * type through TypeParser.ParseArray.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

  internal static class IntellisenseHelper
  {
    #region Fields

    private const string RefToString = "REF_TO ";

    #endregion Fields

    #region Methods

    public static bool IsRefToArray(string filter, out string array, out string subtype)
    {
      if (filter.StartsWith(RefToString, System.StringComparison.InvariantCultureIgnoreCase))
      {
        // The prefix is matched case-insensitively but removed by length, so any casing of it is
        // stripped.
        array = filter.Remove(0, RefToString.Length);
        if (TypeParser.ParseArray(array, out subtype, out string _))
        {
          return true;
        }
      }

      // Both out values are empty whenever false is returned, including when the prefix matched
      // but the rest did not parse as an array.
      array = string.Empty;
      subtype = string.Empty;

      return false;
    }

    #endregion Methods
  }
}
