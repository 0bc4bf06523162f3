/*
 * Defines a regular expression that recognises operands of a German-mnemonic PLC language: word
 * addresses such as EW or PAW with a byte number, identifiers, C# counter numbers and S5TIME
 * durations. The public class fills the Regex protected fields with the pattern, options and group
 * tables, and hands the engine a factory. The factory creates runners, and the runner takes part
 * in matching. Group names and numbers are listed by hand, so they must stay in step with the
 * pattern.
 */
namespace Siemens.Welrator.PlcLanguages {
    
    internal partial class GermanGraphOperand2PartRunner65 : System.Text.RegularExpressions.RegexRunner {
        /// <summary>
        /// Returning true without moving the position means no prefix scan is done, so the engine
        /// attempts a match at each start position it is offered.
        /// </summary>
        protected override bool FindFirstChar() {
            return true;
        }

        /// <summary>
        /// Sets the initial backtracking stack size the runner starts with.
        /// </summary>
        protected override void InitTrackCount() {
            runtrackcount = 271;
        }
    }
    
    internal class GermanGraphOperand2PartFactory65 : System.Text.RegularExpressions.RegexRunnerFactory {
        /// <summary>
        /// Each call returns a new runner, so runners are never shared between matches.
        /// </summary>
        protected override System.Text.RegularExpressions.RegexRunner CreateInstance() {
            return new GermanGraphOperand2PartRunner65();
        }
    }
    
    /// <summary>
    /// Example: "%PEW3:P" matches with GermanRangeWord "%PEW" and Byte "3:P". "S5T#1H_30M" matches
    /// with Hours "1" and Minutes "30", because the Days group has no D to match and is skipped.
    /// </summary>
    public class GermanGraphOperand2Part : System.Text.RegularExpressions.Regex {

        public GermanGraphOperand2Part() {
            // The ^ and $ anchors sit inside individual top-level alternatives rather than around
            // the whole alternation. The S5Time lookahead requires at least one number followed by
            // a unit before any group is taken.
            pattern = "^(?<GermanRangeWord>%?([EAML]|PE|PA|DI|DB)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|(C\\#(\\d(_?\\d)*))$|^(?<GermanRangeWord>%?([EAML]|PE|PA|DI|DB)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?$";
            // IgnorePatternWhitespace makes the engine skip the CR, LF and tab characters embedded
            // in the pattern, so the S5Time parts read as one sequence. IgnoreCase lets "s5t#1h"
            // match like "S5T#1H".
            roptions = (System.Text.RegularExpressions.RegexOptions.IgnoreCase | (System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.CultureInvariant));
            // Minus 10000 ticks is minus one millisecond, the value of Regex.InfiniteMatchTimeout,
            // so the parameterless constructor imposes no time limit.
            internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
            factory = new GermanGraphOperand2PartFactory65();
            // Unnamed groups keep the numbers 0 to 24, and named groups follow from 25 to 38.
            capnames = new System.Collections.Hashtable();
            capnames.Add("Days", 29);
            capnames.Add("S5Time", 27);
            capnames.Add("18", 18);
            capnames.Add("8", 8);
            capnames.Add("9", 9);
            capnames.Add("MSFrac", 38);
            capnames.Add("2", 2);
            capnames.Add("3", 3);
            capnames.Add("0", 0);
            capnames.Add("1", 1);
            capnames.Add("6", 6);
            capnames.Add("7", 7);
            capnames.Add("4", 4);
            capnames.Add("5", 5);
            capnames.Add("Seconds", 35);
            capnames.Add("14", 14);
            capnames.Add("GermanRangeWord", 25);
            capnames.Add("23", 23);
            capnames.Add("24", 24);
            capnames.Add("Minutes", 33);
            capnames.Add("Milleseconds", 37);
            capnames.Add("15", 15);
            capnames.Add("20", 20);
            capnames.Add("21", 21);
            capnames.Add("10", 10);
            capnames.Add("DFrac", 30);
            capnames.Add("Byte", 26);
            capnames.Add("17", 17);
            capnames.Add("SFrac", 36);
            capnames.Add("11", 11);
            capnames.Add("Sign", 28);
            capnames.Add("16", 16);
            capnames.Add("22", 22);
            capnames.Add("MFrac", 34);
            capnames.Add("HFrac", 32);
            capnames.Add("12", 12);
            capnames.Add("Hours", 31);
            capnames.Add("13", 13);
            capnames.Add("19", 19);
            // The index in this array is the group number, and it must agree with capnames.
            capslist = new string[] {
                    "0",
                    "1",
                    "2",
                    "3",
                    "4",
                    "5",
                    "6",
                    "7",
                    "8",
                    "9",
                    "10",
                    "11",
                    "12",
                    "13",
                    "14",
                    "15",
                    "16",
                    "17",
                    "18",
                    "19",
                    "20",
                    "21",
                    "22",
                    "23",
                    "24",
                    "GermanRangeWord",
                    "Byte",
                    "S5Time",
                    "Sign",
                    "Days",
                    "DFrac",
                    "Hours",
                    "HFrac",
                    "Minutes",
                    "MFrac",
                    "Seconds",
                    "SFrac",
                    "Milleseconds",
                    "MSFrac"};
            // There are 39 groups, numbered 0 through 38. Adding a group to the pattern means
            // updating this value, capnames and capslist together.
            capsize = 39;
            // This runs last, once the pattern and capture tables are in place.
            InitializeReferences();
        }

        public GermanGraphOperand2Part(System.TimeSpan matchTimeout) : 
                this() {
            // The this() call has already set an infinite timeout. An invalid value throws here
            // before it replaces that default.
            System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
