/*
 * A single shared instance, created on first use, sets one name=value pair inside a
 * semicolon-separated description string. An empty description becomes "name=value;". A property
 * already present and followed by ';' has its value replaced, e.g. "a=1;b=2;" with b and 3 gives
 * "a=1;b=3;". A description that lacks the property, or whose last pair has no trailing ';', is
 * left as it was.
 */
using System.Text.RegularExpressions;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class AccessibilityHelper : IAccessibilityHelper
    {
        private static IAccessibilityHelper s_Instance;

        public static IAccessibilityHelper Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new AccessibilityHelper();
                }
                return s_Instance;
            }
        }

        private AccessibilityHelper()
        {
        }

        public void EditPropertyInDescription(ref string description, string propertyName, string value)
        {
            // The name is escaped and must start the description or follow a ';', so only a
            // whole property name matches.
            var regex = "^((?:.*?;)??" + Regex.Escape(propertyName) + "=)(.*?)(;.*)$";
            if (string.IsNullOrEmpty(description))
            {
                description = propertyName + "=" + value + ";";
            }
            else if (Regex.Match(description, regex).Success)
            {
                // Groups 1 and 3 keep the name and the rest, and "$" is doubled so the value is
                // not read as a substitution; a null value removes the old value and leaves
                // "name=;".
                description = Regex.Replace(description, regex, "${1}" + value?.Replace("$", "$$") + "$3");
            }
        }
    }
}
