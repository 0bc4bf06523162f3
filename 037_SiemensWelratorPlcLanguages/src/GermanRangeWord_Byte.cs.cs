/*
 * A regex that must match the whole input: a word-area operand in German mnemonics, such as MW 10
 * or %DBW4.
 */
namespace Siemens.Welrator.PlcLanguages
{
  using System;
  using System.Text.RegularExpressions;

  public class GermanRangeWord_Byte : Regex
  {
    /// <summary>
    /// Underscores may only sit between single digits, so 1_0 matches but 1__0 and 10_ fail.
    /// </summary>
    private const string PatternText = "^(?<GermanRangeWord>%?([EAML]|PE|PA|DI|DB)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)$";

    public GermanRangeWord_Byte()
      : base(PatternText, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, Regex.InfiniteMatchTimeout)
    {
    }

    public GermanRangeWord_Byte(TimeSpan matchTimeout)
      : base(PatternText, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, matchTimeout)
    {
    }
  }
}
