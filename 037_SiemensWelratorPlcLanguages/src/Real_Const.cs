namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A class that provides a regular expression to check the syntax of a real constant
    /// </summary>
    public class Real_Const : System.Text.RegularExpressions.Regex
    {
        /// <summary>
        /// Underscores only sit between digits, so "1_000.5" matches but "1__0", "_1" and "1." do
        /// not. Sign and exponent apply to both branches, so "-12e3" passes without a fraction.
        /// </summary>
        private const string RealConstPattern = "^([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?$";

        public Real_Const()
            : base(RealConstPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, System.Text.RegularExpressions.Regex.InfiniteMatchTimeout)
        {
        }

        public Real_Const(TimeSpan matchTimeout)
            : base(RealConstPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, matchTimeout)
        {
        }
    }
}
