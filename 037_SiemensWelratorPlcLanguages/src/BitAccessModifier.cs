namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A class that provides a regular expression to check the syntax of a Plcs5BitAccessModifier
    /// </summary>
    public class BitAccessModifier : System.Text.RegularExpressions.Regex
    {
        /// <summary>
        /// Leading zeros are rejected: "X0" and "W15" match, "B07" does not. IgnoreCase also lets
        /// "x3" through, and the named groups return the width letter and number.
        /// </summary>
        private const string BitAccessModifierPattern = "^(?<AccessType>(X|B|W|D))(?<AccessNumber>[0-9]|[1-9][0-9]*)$";

        public BitAccessModifier()
            : base(BitAccessModifierPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, System.Text.RegularExpressions.Regex.InfiniteMatchTimeout)
        {
        }

        public BitAccessModifier(TimeSpan matchTimeout)
            : base(BitAccessModifierPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, matchTimeout)
        {
        }
    }
}
