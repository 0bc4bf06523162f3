using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Matches each character that a PLC identifier cannot hold without quotation marks (anything but a
    /// letter, a digit or an underscore); a name with no match needs no quotes (see StringUtils,
    /// VatServiceSymbolAutoFill).
    /// </summary>
    public class SpecialIdentCharacter : Regex
    {
        public SpecialIdentCharacter()
            : base(@"[^\p{L}\p{Nd}_]", RegexOptions.CultureInvariant)
        {
        }
    }
}
