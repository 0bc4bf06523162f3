// Stand-in for the host framework: Siemens.Automation.Basics.DataBinding.Utilities, checks of the values entered
// through property adapters. A name may hold no control characters (line breaks, tabs ...).
using System.Linq;

namespace Siemens.Automation.Basics.DataBinding
{
    public static class Utilities
    {
        /// <summary>
        /// True when the value holds a character a name may not hold; the message then names the characters found.
        /// </summary>
        public static bool ContainsInvalidChars(string value, out MultiLanguageString message)
        {
            var invalidCharacters = (value ?? string.Empty).Where(char.IsControl).Distinct().ToArray();
            if (invalidCharacters.Length == 0)
            {
                message = null;
                return false;
            }

            message = new MultiLanguageString("The name contains characters that are not allowed: {0}",
                string.Join(" ", invalidCharacters.Select(character => "U+" + ((int)character).ToString("X4"))));
            return true;
        }
    }
}
