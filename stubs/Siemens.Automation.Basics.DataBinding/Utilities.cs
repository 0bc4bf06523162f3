// Stands in for the host framework's Siemens.Automation.Basics.DataBinding class Utilities: the check of a name that is
// entered for an object against the characters no object name may hold.
using System.Linq;

namespace Siemens.Automation.Basics.DataBinding
{
    public static class Utilities
    {
        /// <summary>
        /// Whether the name holds a character no object name may hold (a control character such as a line break or
        /// tab); the message then names the characters found (else it is null). Quotes are the callers' own checks.
        /// </summary>
        public static bool ContainsInvalidChars(string name, out MultiLanguageString message)
        {
            message = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            char[] found = name.Where(char.IsControl).Distinct().ToArray();
            if (found.Length == 0)
            {
                return false;
            }
            message = new MultiLanguageString("The name contains characters that are not allowed: " + string.Join(" ", found.Select(c => "0x" + ((int)c).ToString("X2"))));
            return true;
        }
    }
}
