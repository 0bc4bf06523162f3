/*
 * Defines a precompiled regular expression that accepts whole strings beginning with "P#": either
 * an optional DB number, an optional area prefix and two dot-separated digit groups captured as
 * UDec1 and UDec2, or an identifier-like or quoted form. The constructor fills the protected Regex
 * fields directly, and the factory hands the engine its runner.
 */
namespace Siemens.Welrator.PlcLanguages {
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A strongly-typed RegularExpression class.
    /// </summary>
    internal class GermanPointer_ConstFactory57 : System.Text.RegularExpressions.RegexRunnerFactory {
        /// <summary>
        /// Regex calls this whenever it needs a runner to execute a match.
        /// </summary>
        protected override System.Text.RegularExpressions.RegexRunner CreateInstance() { return new GermanPointer_ConstRunner57(); }
    }

    public class GermanPointer_Const : System.Text.RegularExpressions.Regex {

        /// <summary>Construct a parsing object using the default static pattern <c>"^P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(E|A|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))$"</c> and the default RegexOptions implied by the pattern.</summary>
        public GermanPointer_Const() {
            // Under IgnoreCase, a lowercase "p#" or "db" also matches.
            pattern = "^P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(E|A|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))$";
            roptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
            // Minus 10000 ticks is minus one millisecond, which equals Regex.InfiniteMatchTimeout,
            // so by default matches never time out.
            internalMatchTimeout = TimeSpan.FromTicks(-10000);
            factory = new GermanPointer_ConstFactory57();
            // Group numbers in capnames, capslist and capsize must agree: 0 is the whole match, 1
            // is UDec1 and 2 is UDec2. ExplicitCapture leaves the unnamed groups uncaptured.
            capnames = new Hashtable();
            capnames.Add("0", 0);
            capnames.Add("UDec2", 2);
            capnames.Add("UDec1", 1);
            capslist = new string[3];
            capslist[0] = "0";
            capslist[1] = "UDec1";
            capslist[2] = "UDec2";
            capsize = 3;
            // This must run after every field above is set.
            InitializeReferences();
        }

        /// <summary>Construct a parsing object using the default static pattern <c>"^P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(E|A|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))$"</c> and the specified match timeout.</summary>
        public GermanPointer_Const(TimeSpan matchTimeout) : this() {
            // This throws ArgumentOutOfRangeException for a non-positive timeout other than
            // infinite, before the infinite default set by this() is replaced.
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
