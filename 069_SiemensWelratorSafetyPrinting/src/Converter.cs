/*
 * Turns signature values into printable text: a uint into eight uppercase, zero-padded hex digits,
 * and a six-character string beginning "0x" into its four trailing characters.
 */
using System;

namespace Siemens.Welrator.Safety.Printing
{
  public static class Converter
  {
    public static string Get8digitHexStringFromSignature(uint signature)
    {
      return $"{signature:X08}";
    }

    public static string GetPrintSignatureFromString(string stringSignature)
    {
      if (string.IsNullOrEmpty(stringSignature))
        return "??";
      // For example "0xAB12" prints as "AB12", while "ab12" or "0xAB1" print as "--"; null or
      // empty input gives "??" instead.
      if (stringSignature.Length != 6 || !stringSignature.StartsWith("0x"))
        return "--";
      var str = stringSignature.Substring(2);
      if (str.Length != 4)
        return "--";
      return str;
    }
  }
}
