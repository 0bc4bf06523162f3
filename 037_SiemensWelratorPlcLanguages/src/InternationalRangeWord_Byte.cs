/*
 * Matches an entire operand such as "%IW 12", ignoring case; the named groups capture the area
 * prefix and the trailing byte number.
 */
using System;
using System.Text.RegularExpressions;
using System.Resources;
namespace Siemens.Welrator.PlcLanguages {
public class InternationalRangeWord_Byte : Regex
{
  public InternationalRangeWord_Byte()
    : this(TimeSpan.FromTicks(-10000L))
  {
  }
  public InternationalRangeWord_Byte(TimeSpan matchTimeout)
    : base("^(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)$",
           RegexOptions.IgnoreCase | RegexOptions.CultureInvariant,
           matchTimeout)
  {
  }
}
}
