/*
 * A regex that must match the whole input: a byte-area operand in international mnemonics, such as
 * IB 3 or %PQB1_0, with the area and the byte captured separately.
 */
namespace Siemens.Welrator.PlcLanguages
{
  using System;
  using System.Text.RegularExpressions;

  public class InternationalRangeByte_Byte : Regex
  {
    /// <summary>
    /// The optional :P suffix is captured as part of the Byte group.
    /// </summary>
    private const string PatternText = "^(?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)$";

    public InternationalRangeByte_Byte()
      : base(PatternText, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, Regex.InfiniteMatchTimeout)
    {
    }

    public InternationalRangeByte_Byte(TimeSpan matchTimeout)
      : base(PatternText, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, matchTimeout)
    {
    }
  }
}
