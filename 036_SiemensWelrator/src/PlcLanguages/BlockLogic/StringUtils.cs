using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class StringUtils
    {
       /// <summary>
       /// Instance of the SpecialIdentCharacter class that consists of a Regular Expression rule.
       /// </summary>
       public static readonly SpecialIdentCharacter SpecialCharacterDetector = new SpecialIdentCharacter();

       /// <summary>
       /// Return true if the input string has special characters otherwise false.
       /// </summary>
       /// <param name="input"></param>
       /// <returns></returns>
       public static bool HasSpecialCharacter(this string input)
       {
          return SpecialCharacterDetector.IsMatch(input);
       }

       /// <summary>
       /// Return true if the input string has characters that XML 1.0 does not allow (control
       /// characters other than tab and line breaks, unpaired surrogates).
       /// </summary>
       public static bool HasInvalidCharacters(this string input)
       {
          return Siemens.Welrator.PlcLanguages.XmlUtilities.XmlCharacters.V1_0.RemoveInvalid(input) != input;
       }

       /// <summary>
       /// Quote the input string if has special characters.
       /// </summary>
       /// <param name="input"></param>
       /// <returns></returns>
       public static string QuoteString(this string input)
       {
          return TypeDataUtilities.QuoteBlockName(input);
       }

       /// <summary>
       /// Escapes the given string according to the STEP 7 rules.
       /// </summary>
       /// <param name="valString">The to string.</param>
       /// <returns>The escaped string.</returns>
       public static string EscapeStringAccordingToSimaticRules(string valString)
       {
          if (valString == null)
          {
             throw new ArgumentNullException("valString", "The parameter must not be null!");
          }

          int length = valString.Length;
          int i;
          // Each input character becomes at most three output characters ($ plus two hex digits),
          // so three times the input length never overflows.
          char[] stringArray = new char[length * 3];
          int resultIndex = 0;
          // resultIndex moves one step per loop pass, and each two-character escape moves it one
          // step more inside its case.
          for (i = 0; i < length; resultIndex++, i++)
          {
             switch (valString[i])
             {
                case '\n':
                   stringArray[resultIndex] = '$';
                   resultIndex++;
                   stringArray[resultIndex] = 'L';
                   break;
                case '\r':
                   stringArray[resultIndex] = '$';
                   resultIndex++;
                   stringArray[resultIndex] = 'R';
                   break;
                case '\t':
                   stringArray[resultIndex] = '$';
                   resultIndex++;
                   stringArray[resultIndex] = 'T';
                   break;
                case '\f':
                   stringArray[resultIndex] = '$';
                   resultIndex++;
                   stringArray[resultIndex] = 'P';
                   break;
                case '\'':
                   stringArray[resultIndex] = '$';
                   resultIndex++;
                   stringArray[resultIndex] = '\'';
                   break;
                case '$':
                   stringArray[resultIndex] = '$';
                   resultIndex++;
                   stringArray[resultIndex] = '$';
                   break;
                default:
                   // Control characters 0x00–0x1F and 0x7F–0xA0 that have no letter escape become
                   // $ plus two hex digits, e.g. 0x07 becomes "$07" and 0x85 becomes "$85".
                   if ((valString[i] <= 0x1f) || ((valString[i] >= 0x7f) && (valString[i] <= 0xa0)))
                   {
                      // Masking with 0xFF keeps exactly two digits; every value in these ranges
                      // fits in one byte, so nothing is lost.
                      string temp = (((int)valString[i]) & 0xFF).ToString("X2");
                      stringArray[resultIndex] = '$';
                      stringArray[resultIndex + 1] = temp[0];
                      stringArray[resultIndex + 2] = temp[1];
                      resultIndex += 2;
                   }// other special char escapement
                   else
                   {
                      stringArray[resultIndex] = valString[i];
                   }
                   break;
             }
          }
          // The result is always wrapped in single quotes; an empty input gives "''".
          return ("'" + new string(stringArray, 0, resultIndex) + "'");
       }

    }
}
