/*
 * Joins the Name of a ParserIdentInfo and of each NextComponent after it into one string, with the
 * separator between names, e.g. A, B, C with "." gives "A.B.C".
 */
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace yy_lol
{
    internal static class ParseInfoUtilities
    {
        public static string Concat(ParserIdentInfo parserIdentInfo, string separator)
        {
            var stringBuilder = new StringBuilder(parserIdentInfo.Name);

            // The first name is added before the loop, so the separator never leads and a lone
            // component yields just its name.
            parserIdentInfo = parserIdentInfo.NextComponent;
            while (parserIdentInfo != null)
            {
                stringBuilder.Append(separator);
                stringBuilder.Append(parserIdentInfo.Name);

                parserIdentInfo = parserIdentInfo.NextComponent;
            }

            return stringBuilder.ToString();
        }
    }
}
