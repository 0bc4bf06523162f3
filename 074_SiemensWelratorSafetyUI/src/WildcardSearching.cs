using System.Text.RegularExpressions;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Provides a slim wrapper around RegEx supporting basic wildcards
    /// </summary>
    internal class WildcardSearching : Regex
    {
        /// <summary>
        /// Regex with wildcards, additionally attributes for different searches
        /// </summary>
        /// <param name="pattern">Value to be searched</param>
        /// <param name="useWildcards">Support for wildcards</param>
        /// <param name="options">Additional attributes</param>
        public WildcardSearching(
            string pattern, bool useWildcards, RegexOptions options) : base(
                RegexToWildcard(pattern, useWildcards), options)
        { }

        /// <summary>
        /// Converts regex with wildcards, additionally attributes for different searches
        /// </summary>
        /// <param name="pattern">Value to be searched</param>
        /// <param name="useWildcards">Support for wildcards</param>
        private static string RegexToWildcard(string pattern, bool useWildcards)
        {
            // Escapes all regex metacharacters
            pattern = Escape(pattern);

            // Converts placeholders to Regex tokens
            if (useWildcards)
            {
                // Replaces the wildcard with a regex token
                pattern = pattern.Replace(@"\*", ".*");

                // Replaces the wildcard with a regex token
                pattern = pattern.Replace(@"\?", ".");
            }

            // Escape runs first so every metacharacter is literal; afterwards only the escaped
            // forms of * and ? are turned back into tokens. Example: "a*b?" becomes "a.*b." with
            // wildcards, and "a\*b\?" without.
            return pattern;
        }
    }
}
