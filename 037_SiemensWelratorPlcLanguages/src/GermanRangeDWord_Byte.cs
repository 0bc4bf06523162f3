/*
 * Matches a whole operand string, ignoring case: optional "%", area E, A, M, L, PE, PA, DI or DB
 * plus "D", optional spaces, then the Byte number.
 */
using System;
using System.Text.RegularExpressions;
using System.Resources;
namespace Siemens.Welrator.PlcLanguages {
public class GermanRangeDWord_Byte : Regex
{
  /// <summary>
  /// Minus 10000 ticks is minus one millisecond, the value Regex treats as no match timeout.
  /// </summary>
  public GermanRangeDWord_Byte()
    : this(TimeSpan.FromTicks(-10000L))
  {
  }
  public GermanRangeDWord_Byte(TimeSpan matchTimeout)
    : base("^(?<GermanRangeDWord>%?([EAML]|PE|PA|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)$",
           RegexOptions.IgnoreCase | RegexOptions.CultureInvariant,
           matchTimeout)
  {
  }
}
}
